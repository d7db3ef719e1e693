/*
 * Defines a legend, the record that LegendCampaignSource entries point to through LegendID. It
 * holds rewards, a drop group ID, a display drop list, a required level and a required hero ID.
 * MaxCampaignNumber counts the campaigns sharing this LegendID by scanning SourceCache once and
 * then keeping the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DrasaNia.Framework;
using ProtoBuf;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class LegendSource : ICommonRequirement, ILanguage, ISource
    {
        /// <summary>
        /// Lists start empty, never null, on a new instance.
        /// </summary>
        public LegendSource()
        {
            TextList = new List<TagText>();
            RewardList = new List<GameValue>();
            DisplayDropList = new List<ItemDrop>();
        }

        #region ISource 成员

        [ProtoMember(1)]
        [SourceField(Title = "列传编号")]
        public int LegendID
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

        [SourceField(Title = "排序")]
        [ProtoMember(4)]
        public int SortOrder
        {
            get;
            set;
        }

        [SourceField(Title = "奖励列表", SerializeType = SerializeType.ISourceEntityList, Type = typeof(GameValue))]
        [ProtoMember(5)]
        public List<GameValue> RewardList
        {
            get;
            set;
        }

        [SourceField(Title = "随机掉落组")]
        [ProtoMember(6)]
        public int ItemDropGroupID
        {
            get;
            set;
        }

        [SourceField(Title = "需求等级")]
        [ProtoMember(7)]
        public int RequireLevel
        {
            get;
            set;
        }

        [SourceField(Title = "需要武将")]
        [ProtoMember(8)]
        public int RequireHeroID
        {
            get;
            set;
        }

        [SourceField(Title = "显示掉落列表", SerializeType = SerializeType.ISourceEntityList, Type = typeof(ItemDrop))]
        [ProtoMember(9)]
        public List<ItemDrop> DisplayDropList
        {
            get;
            set;
        }

        public int SourceID
        {
            get
            {
                return LegendID;
            }
            set
            {
                LegendID = value;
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
        /// Does nothing, so MaxCampaignNumber is computed on first access rather than at load time.
        /// </summary>
        public void Initialize()
        {
        }

        #endregion

        #region ILanguage 成员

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
        /// A value of -1 marks the count as not yet computed; any real count, including 0, is kept
        /// once set.
        /// </summary>
        private int _maxCampaignNumber = -1;

        public int MaxCampaignNumber
        {
            get
            {
                // Scans every LegendCampaignSource in the cache and counts those whose LegendID
                // equals this one, e.g. three matching campaigns give 3. The scan runs only on the
                // first read, so campaigns added later or a changed LegendID do not alter the
                // result. It should therefore be read only after the campaign data has loaded.
                if (_maxCampaignNumber < 0)
                {
                    _maxCampaignNumber = SourceCache<LegendCampaignSource>.GetSourceList().Count(c => c.LegendID == LegendID);
                }
                return _maxCampaignNumber;
            }
        }
        #endregion
    }
}
