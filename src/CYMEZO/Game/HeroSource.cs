/*
 * Defines the hero record stored through protobuf-net, plus the PowerUpMaterial entries it lists.
 * Each property carries a ProtoMember tag for the binary payload and a SourceField title for the
 * editor. Nested entries such as RankEquip and PowerUpMaterial also round-trip through their own
 * dollar-separated strings via Serialize and Deserialize. SourceID and SourceName expose HeroID
 * and Name to generic source code. Description and Dialog are read and written through
 * TranslationHelper rather than stored fields, and GetHeadIcon parses Icon lazily and keeps the
 * result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ProtoBuf;
using DrasaNia.Framework;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class HeroSource : ILanguage, ISource
    {
        /// <summary>
        /// Every list and the curve start non-null, so a hero built here can be filled by the
        /// editor or a loader without null checks on its collections.
        /// </summary>
        public HeroSource()
        {
            ExpCurve = new CurveValue();
            TextList = new List<TagText>();
            EvolveMaterialList = new List<int>();
            FromList = new List<Redirection>();
            RankEquipList = new List<RankEquip>();
            PowerUpMaterialList = new List<PowerUpMaterial>();
        }

        #region ISource 成员

        /// <summary>
        /// The ProtoMember numbers define the binary layout; changing or reusing one stops existing
        /// data from loading into the same property.
        /// </summary>
        [SourceField(Title = "武将编号")]
        [ProtoMember(1)]
        public int HeroID
        {
            get;
            set;
        }

        [SourceField(Title = "武将名称")]
        [ProtoMember(2)]
        public string Name
        {
            get;
            set;
        }

        [SourceField(Title = "文字列表", SerializeType = SerializeType.ISourceEntityList, Type = typeof(TagText))]
        [ProtoMember(3)]
        public List<TagText> TextList
        {
            get;
            set;
        }

        [SourceField(Title = "对应物种")]
        [ProtoMember(4)]
        public int MobID
        {
            get;
            set;
        }          

        [SourceField(Title = "初始星级")]
        [ProtoMember(5)]
        public int StarLevel
        {
            get;
            set;
        }

        [SourceField(Title = "国家")]
        [ProtoMember(6)]
        public FactionType FactionType
        {
            get;
            set;
        }

        [SourceField(Title = "经验曲线", SerializeType = SerializeType.ISourceEntity, Type = typeof(CurveValue))]
        [ProtoMember(7)]
        public CurveValue ExpCurve
        {
            get;
            set;
        }

        [SourceField(Title = "喂食经验")]
        [ProtoMember(8)]
        public int FeedExp
        {
            get;
            set;
        }

        [SourceField(Title = "售卖价格")]
        [ProtoMember(9)]
        public int Price
        {
            get;
            set;
        }

        [SourceField(Title = "进化ID")]
        [ProtoMember(10)]
        public int EvolveID
        {
            get;
            set;
        }

        [SourceField(Title = "进化素材列表")]
        [ProtoMember(11)]
        public List<int> EvolveMaterialList
        {
            get;
            set;
        }

        [SourceField(Title = "武将图标")]
        [ProtoMember(12)]
        public string Icon
        {
            get;
            set;
        }

        [SourceField(Title = "图鉴位置")]
        [ProtoMember(13)]
        public int DexIndex
        {
            get;
            set;
        }

        [SourceField(Title = "武将类别")]
        [ProtoMember(14)]
        public HeroType Type
        {
            get;
            set;
        }

        [SourceField(Title = "来源", SerializeType = SerializeType.ISourceEntityList, Type = typeof(Redirection))]
        [ProtoMember(15)]
        public List<Redirection> FromList
        {
            get;
            set;
        }

        [SourceField(Title = "阶级装备", SerializeType = SerializeType.ISourceEntityList, Type = typeof(RankEquip))]
        [ProtoMember(16)]
        public List<RankEquip> RankEquipList
        {
            get;
            set;
        }

        [SourceField(Title = "是否隐藏")]
        [ProtoMember(17)]
        public bool IsHidden
        {
            get;
            set;
        }

        [SourceField(Title = "突破前最大等级")]
        [ProtoMember(18)]
        public int NormalMaxLevel
        {
            get;
            set;
        }

        [SourceField(Title = "提供技能经验")]
        [ProtoMember(19)]
        public int SkillExp
        {
            get;
            set;
        }

        [SourceField(Title = "突破素材列表", SerializeType = SerializeType.ISourceEntityList, Type = typeof(PowerUpMaterial))]
        [ProtoMember(20)]
        public List<PowerUpMaterial> PowerUpMaterialList
        {
            get;
            set;
        }

        /// <summary>
        /// Maps the generic source ID onto HeroID in both directions, so assigning SourceID
        /// replaces HeroID and the two can never differ.
        /// </summary>
        public int SourceID
        {
            get
            {
                return HeroID;
            }
            set
            {
                HeroID = value;
            }
        }

        public string SourceName
        {
            get
            {
                return Name;
            }
        }

        /// <summary>
        /// Has a SourceField title but no ProtoMember, so protobuf-net leaves it out of the binary
        /// payload; SourceVersion below is likewise untagged.
        /// </summary>
        [SourceField(Order = 0, Title = "发布状态")]
        public SourceStatus SourceStatus
        {
            get;
            set;
        }

        public int SourceVersion
        {
            get;
            set;
        }

        /// <summary>
        /// Left empty because a hero needs no step after loading, unlike ItemSource, which sorts
        /// its effects here.
        /// </summary>
        public void Initialize()
        {
        }

        #endregion

        #region ILanguage 成员

        /// <summary>
        /// Nothing is stored on the object: each read and write goes through TranslationHelper with
        /// this record and a fixed key. The getter and setter share that key, so a saved value
        /// reads back.
        /// </summary>
        public string Description
        {
            get
            {
                return TranslationHelper.LoadText(this, "D");
            }
            set
            {
                TranslationHelper.SaveText(this, "D", value);
            }
        }

        /// <summary>
        /// Follows the same pattern as Description but under a separate key, so the two texts are
        /// kept apart.
        /// </summary>
        public string Dialog
        {
            get
            {
                return TranslationHelper.LoadText(this, "L");
            }
            set
            {
                TranslationHelper.SaveText(this, "L", value);
            }
        }

        #endregion

        #region 扩展
        /// <summary>
        /// Stays null until GetHeadIcon first runs, then holds the parsed list for the life of the
        /// object.
        /// </summary>
        private List<int> _headIcon;
        public List<int> GetHeadIcon()
        {
            if (_headIcon == null)
            {
                // Splits Icon on commas and converts each piece with Convert.ToInt32, so "3,7"
                // gives [3, 7]; a piece that is not an integer makes Convert throw
                // FormatException. Because the list is cached, later changes to Icon are not
                // picked up.
                _headIcon = Icon.SplitTrim(",").Select(t => Convert.ToInt32(t)).ToList();
            }
            return _headIcon;
        }
      
        #endregion
    }

    /// <summary>
    /// One entry of a hero's PowerUpMaterialList, holding a required level, a hero ID and a count,
    /// stored as a single dollar-separated string.
    /// </summary>
    [ProtoContract]
    public class PowerUpMaterial : ISourceEntity
    {
        #region ISourceEntity 成员

        [ProtoMember(1)]
        public int RequireLevel
        {
            get;
            set;
        }

        [ProtoMember(2)]
        public int HeroID
        {
            get;
            set;
        }

        [ProtoMember(3)]
        public int Number
        {
            get;
            set;
        }

        public string Serialize()
        {
            // Writes the three fields in a fixed order, e.g. RequireLevel 40, HeroID 1203, Number
            // 2 gives "40$1203$2"; Deserialize reads the same positions, so the two orders must
            // match.
            StringBuilder result = new StringBuilder();
            result.Append(RequireLevel).Append("$");
            result.Append(HeroID).Append("$");
            result.Append(Number);
            return result.ToString();
        }

        public void Deserialize(string data)
        {
            // Reads each segment by position, passing 0 as the fallback to GetInt.
            var segs = data.SplitTrim("$");
            RequireLevel = segs.GetInt(0,0);
            HeroID = segs.GetInt(1,0);
            Number = segs.GetInt(2,0);
        }

        #endregion
    }
}
