/*
 * Defines the item record and the Reagent entries used in its forge list. An item's kind follows
 * from which fields are set rather than from one flag: a non-None SlotType makes it equipment, a
 * positive HeroID a hero item, a positive ItemDropGroupID a chest, and a TokenValue with a known
 * type a token. Initialize must run after loading so that EffectList is in Order sequence. Reagent
 * resolves its item name through SourceCache on each read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DrasaNia.Framework;
using ProtoBuf;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class ItemSource : ICommonRequirement, ILanguage, ISource
    {
        /// <summary>
        /// MaxStackNumber defaults to 99, so IsStackable is true unless the data sets it to 1 or
        /// less. The lists and TokenValue start non-null.
        /// </summary>
        public ItemSource()
        {
            MaxStackNumber = 99;
            TextList = new List<TagText>();
            AttributeTable = new List<AttributeValue>();
            ForgeReagentList = new List<Reagent>();
            FromList = new List<Redirection>();
            EffectList = new List<GameEffect>();
            TokenValue = new GameValue();
        }
        #region ISource 成员

        [ProtoMember(1)]
        [SourceField(Title = "物品编号")]
        public int ItemID
        {
            get;
            set;
        }

        [SourceField(Title = "物品名称")]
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

        [SourceField(Title = "图标")]
        [ProtoMember(4)]
        public string Icon
        {
            get;
            set;
        }

        [ProtoMember(5)]
        [SourceField(Title = "物品稀有度")]
        public Rarity Rarity
        {
            get;
            set;
        }

        [ProtoMember(6)]
        [SourceField(Title = "装备位置")]
        public ItemEquipSlotType SlotType
        {
            get;
            set;
        }

        [ProtoMember(7)]
        [SourceField(Title = "属性表", SerializeType = SerializeType.ISourceEntityList, Type = typeof(AttributeValue))]
        public List<AttributeValue> AttributeTable
        {
            get;
            set;
        }

        [SourceField(Title = "最大叠加数量")]
        [ProtoMember(8)]
        public int MaxStackNumber
        {
            get;
            set;
        }

        [ProtoMember(9)]
        [SourceField(Title = "装备售价")]
        public int Price
        {
            get;
            set;
        }

        [SourceField(Title = "合成素材列表", SerializeType = SerializeType.ISourceEntityList, Type = typeof(Reagent))]
        [ProtoMember(10)]
        public List<Reagent> ForgeReagentList
        {
            get;
            set;
        }

        [ProtoMember(11)]
        [SourceField(Title = "合成价格")]
        public int ForgeCost
        {
            get;
            set;
        }

        [SourceField(Title = "来源", SerializeType = SerializeType.ISourceEntityList, Type = typeof(Redirection))]
        [ProtoMember(12)]
        public List<Redirection> FromList
        {
            get;
            set;
        }

        [SourceField(Title = "效果列表", SerializeType = SerializeType.ISourceEntityList, Type = typeof(GameEffect))]
        [ProtoMember(13)]
        public List<GameEffect> EffectList
        {
            get;
            set;
        }

        /// <summary>
        /// A positive value makes IsHero true, and ItemDrop.Level follows it to the hero's
        /// StarLevel.
        /// </summary>
        [SourceField(Title = "武将编号")]
        [ProtoMember(14)]
        public int HeroID
        {
            get;
            set;
        }

        [SourceField(Title = "需求玩家等级")]
        [ProtoMember(15)]
        public int RequireLevel
        {
            get;
            set;
        }

        /// <summary>
        /// A positive value makes IsChest true.
        /// </summary>
        [SourceField(Title = "掉落组编号")]
        [ProtoMember(16)]
        public int ItemDropGroupID
        {
            get;
            set;
        }

        [SourceField(Title = "是否可消耗")]
        [ProtoMember(17)]
        public bool IsConsumable
        {
            get;
            set;
        }

        [SourceField(Title = "兑换代币", SerializeType = SerializeType.ISourceEntity, Type = typeof(GameValue))]
        [ProtoMember(18)]
        public GameValue TokenValue
        {
            get;
            set;
        }

        [ProtoMember(19)]
        [SourceField(Title = "类别")]
        public ItemType Type
        {
            get;
            set;
        }

        public int SourceID
        {
            get
            {
                return ItemID;
            }
            set
            {
                ItemID = value;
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
        /// Replaces EffectList with a copy sorted by each effect's Order. OrderBy is stable, so
        /// effects with equal Order keep their listed sequence. A null EffectList would make
        /// OrderBy throw ArgumentNullException.
        /// </summary>
        public void Initialize()
        {
            EffectList = EffectList.OrderBy(e => e.Order).ToList();
        }

        #endregion

        #region ILanguage 成员

        /// <summary>
        /// Read and written through TranslationHelper under a fixed key, so nothing is stored on
        /// the item itself.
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

        #region 扩展
        /// <summary>
        /// With the default MaxStackNumber of 99 this is true; a value of 1, 0 or below makes it
        /// false.
        /// </summary>
        public bool IsStackable
        {
            get
            {
                return MaxStackNumber > 1;
            }
        }

        /// <summary>
        /// A zero or negative Price makes this false.
        /// </summary>
        public bool IsSellable
        {
            get
            {
                return Price > 0;
            }
        }

        public bool IsEquip
        {
            get
            {
                return SlotType != ItemEquipSlotType.None;
            }
        }

        public bool IsChest
        {
            get
            {
                return ItemDropGroupID > 0;
            }
        }

        public bool IsHero
        {
            get
            {
                return HeroID > 0;
            }
        }

        /// <summary>
        /// Checks for null first, so an item whose TokenValue was set to null reads as not a token
        /// instead of throwing.
        /// </summary>
        public bool IsToken
        {
            get
            {
                return TokenValue != null && TokenValue.Type != GameValueType.Unknown;
            }
        }

        #endregion

    }

    [ProtoContract]
    public class Reagent : ISourceEntity
    {
        public Reagent()
        {
        }
        #region ISourceEntity 成员

        [ProtoMember(1)]
        public int ItemID
        {
            get;
            set;
        }

        [ProtoMember(2)]
        public int Number
        {
            get;
            set;
        }

        /// <summary>
        /// Looks the item up in SourceCache on every read and falls back to an empty string when it
        /// is missing, so a reagent with an unknown ItemID shows a blank name.
        /// </summary>
        public string Name
        {
            get
            {
                ItemSource item = SourceCache<ItemSource>.GetSource(ItemID);

                return item != null ? item.Name : string.Empty;
            }
        }

        public string Serialize()
        {
            // Joins ItemID and Number with a dollar sign, e.g. item 3002 and number 5 give
            // "3002$5". Deserialize reads them back at positions 0 and 1, with 0 as the fallback.
            StringBuilder result = new StringBuilder();
            result.Append(ItemID).Append("$");
            result.Append(Number);
            return result.ToString();
        }

        public void Deserialize(string data)
        {
            var segs = data.SplitTrim("$");
            ItemID = segs.GetInt(0, 0);
            Number = segs.GetInt(1, 0);
        }

        #endregion
    }
}
