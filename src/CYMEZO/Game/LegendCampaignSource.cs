/*
 * Defines one campaign within a legend: its battle, cost, fixed rewards, drop group ID, inline
 * drop list, rule list and prerequisite campaign IDs. LegendID ties it to a LegendSource, which
 * the Legend property fetches from SourceCache and caches. LegendSource counts its campaigns by
 * matching this same ID. Only ProtoMember-tagged members are written by protobuf-net, so
 * SourceStatus, SourceVersion and the cached legend stay out of the payload.
 */
using System;
using System.Collections.Generic;
using DrasaNia.Framework;
using ProtoBuf;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class LegendCampaignSource : ILanguage, ISource
    {
        /// <summary>
        /// All lists and Cost start non-null, so the editor and loaders can fill them without null
        /// checks.
        /// </summary>
        public LegendCampaignSource()
        {
            TextList = new List<TagText>();
            RewardList = new List<GameValue>();
            RuleList = new List<CampaignRule>();
            RequireCampaignList = new List<int>();
            Cost = new GameValue();
            ItemDropList = new List<ItemDrop>();
        }

        [SourceField(Title = "列传战役编号")]
        [ProtoMember(1)]
        public int LegendCampaignID
        {
            get;
            set;
        }

        [SourceField(Title = "战役名称")]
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

        [SourceField(Title = "所属列传")]
        [ProtoMember(4)]
        public int LegendID
        {
            get;
            set;
        }

        [SourceField(Title = "奖励宝箱级别")]
        [ProtoMember(5)]
        public int RewardChestRank
        {
            get;
            set;
        }

        [SourceField(Title = "对应战斗")]
        [ProtoMember(6)]
        public int BattleID
        {
            get;
            set;
        }

        [SourceField(Title = "消耗", SerializeType = SerializeType.ISourceEntity, Type = typeof(GameValue))]
        [ProtoMember(7)]
        public GameValue Cost
        {
            get;
            set;
        }

        [SourceField(Title = "固定奖励列表", SerializeType = SerializeType.ISourceEntityList, Type = typeof(GameValue))]
        [ProtoMember(8)]
        public List<GameValue> RewardList
        {
            get;
            set;
        }

        /// <summary>
        /// Holds only a group ID, while ItemDropList below carries drop entries inline; both are
        /// stored.
        /// </summary>
        [SourceField(Title = "随机掉落组")]
        [ProtoMember(9)]
        public int ItemDropGroupID
        {
            get;
            set;
        }
       
        [SourceField(Title = "进入条件", SerializeType = SerializeType.ISourceEntityList, Type = typeof(CampaignRule))]
        [ProtoMember(10)]
        public List<CampaignRule> RuleList
        {
            get;
            set;
        }

        /// <summary>
        /// Holds plain campaign IDs; its attribute gives no SerializeType, unlike the entity lists
        /// around it.
        /// </summary>
        [SourceField(Title = "需求完成战役")]
        [ProtoMember(11)]
        public List<int> RequireCampaignList
        {
            get;
            set;
        }

        [SourceField(Title = "掉落列表", SerializeType = SerializeType.ISourceEntityList, Type = typeof(ItemDrop))]
        [ProtoMember(12)]
        public List<ItemDrop> ItemDropList
        {
            get;
            set;
        }

        [SourceField(Title = "顺序")]
        [ProtoMember(13)]
        public int Order
        {
            get;
            set;
        }

        #region ISource 成员

        public int SourceID
        {
            get
            {
                return LegendCampaignID;
            }
            set
            {
                LegendCampaignID = value;
            }
        }

        public string SourceName
        {
            get
            {
                return Name;
            }
        }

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
        /// Caches the legend behind the Legend property; it has no ProtoMember, so protobuf-net
        /// never writes it.
        /// </summary>
        LegendSource _data;
        public LegendSource Legend
        {
            get
            {
                // Fetches the legend again whenever ValidateSource rejects the cached one and
                // LegendID is positive. With LegendID zero or less, nothing is loaded and the
                // field stays null.
                if (!_data.ValidateSource() && LegendID > 0)
                {
                    _data = SourceCache<LegendSource>.GetSource(LegendID);
                }

                return _data;
            }
        }
        /// <summary>
        /// Left empty because nothing needs rearranging after load.
        /// </summary>
        public void Initialize()
        {

        }

        #endregion

        #region ILanguage 成员

        /// <summary>
        /// Stored through TranslationHelper under a fixed key rather than in a field.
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

        #endregion
    }
}
