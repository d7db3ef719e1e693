/*
 * Describes one campaign stage as a record that protobuf-net reads and writes through the numbered
 * ProtoMember tags, while each SourceField attribute gives the editor a title for that field. The
 * stage links to a battle by BattleID and holds drop, reward, schedule, requirement and rule
 * lists. SourceStatus and SourceVersion have no ProtoMember tag, so they are never part of the
 * binary record. Description is not stored on the record; it goes through TranslationHelper under
 * the key "D". CampaignRule adds a caret-separated text form that is used for each entry in
 * RuleList.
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
	public class CampaignSource : ICommonRequirement, IBattle, ICategoryItem, ISource, ILanguage
    {
		/// <summary>
		/// Creates every list up front, so a new record, or one whose data omits a repeated field,
		/// reads as an empty list rather than null.
		/// </summary>
		public CampaignSource()
		{
			this.TextList = new List<TagText>();
            this.HeroDropList = new List<ItemDrop>();
            this.ItemDropList = new List<ItemDrop>();
			this.RewardList = new List<GameValue>();
            this.PeriodList = new List<Period>();
            this.RequireCampaignList = new List<int>();
			this.RuleList = new List<CampaignRule>();
		}	

		//编号
		[ProtoMember(1), SourceField(Title="战役编号")]
		public int CampaignID{ get; set; }	
		
		//名称
		[ProtoMember(2), SourceField(Title="战役名称")]
		public string Name{ get; set; }

		//文字列表
		[ProtoMember(3), SourceField(Title="文字列表", Type=typeof(TagText), SerializeType=SerializeType.ISourceEntityList)]
		public List<TagText> TextList{ get; set; }

		//战役章节
		[ProtoMember(4), SourceField(Title = "战役章节")]
		public int CategoryID { get; set; }

		//排序
		[ProtoMember(5), SourceField(Title = "排序")]
		public int SortOrder {get; set;}

		//战役类型
		[ProtoMember(6), SourceField(Title="战役类型")]
		public CampaignType Type { get; set; }

		//战役前缀
		[ProtoMember(7), SourceField(Title="战役前缀")]
		public string Prefix { get; set; }

		//战斗ID
		[ProtoMember(8), SourceField(Title="对应战斗")]
		public int BattleID { get; set; }

		//消耗体力
		[ProtoMember(9), SourceField(Title = "消耗体力")]
		public int CostEnergy { get; set; }

		//武将掉落列表
		[ProtoMember(10), SourceField(Title="武将掉落列表", Type=typeof(ItemDrop), SerializeType=SerializeType.ISourceEntityList)]
		public List<ItemDrop> HeroDropList { get; set; }
        
		//装备掉落列表
		[ProtoMember(11), SourceField(Title = "装备掉落列表", Type = typeof(ItemDrop), SerializeType = SerializeType.ISourceEntityList)]
		public List<ItemDrop> ItemDropList { get; set; }
		

		//奖励列表
		[ProtoMember(12), SourceField(Title = "奖励列表", Type = typeof(GameValue), SerializeType = SerializeType.ISourceEntityList)]
		public List<GameValue> RewardList { get; set; }


		//活动日期(周)
		[ProtoMember(13), SourceField(Title = "活动日期(周)", Type = typeof(Period), SerializeType = SerializeType.ISourceEntityList)]
		public List<Period> PeriodList { get; set; }


		//开启时间
		[ProtoMember(14), SourceField(Title = "开启时间")]
		public int StartTime { get; set; }         


		//持续时长
		[ProtoMember(15), SourceField(Title="持续时长")]
        public int Duration {get; set;}		


		//需求等级
		[ProtoMember(16), SourceField(Title = "需求等级")]
		public int RequireLevel { get; set; }


		//每日限制次数
		[ProtoMember(17), SourceField(Title = "每日限制次数")]
		public int DailyMaxNumber { get; set; }


		//需求战斗力
		[ProtoMember(18), SourceField(Title = "需求战斗力")]
		public int RequireFighting { get; set; }


		//需求完成战役
		[ProtoMember(19), SourceField(Title = "需求完成战役")]
		public List<int> RequireCampaignList { get; set; }


		//战役规则
		[ProtoMember(20), SourceField(Title = "战役规则", Type = typeof(CampaignRule), SerializeType = SerializeType.ISourceEntityList)]
		public List<CampaignRule> RuleList { get; set; }

		//小章节
		[ProtoMember(21), SourceField(Title = "小章节")]
		public int ChapterID { get; set; }

		//是否为最后一章
		[ProtoMember(22), SourceField(Title = "是否为最后一章")]
		public bool IsLastInChapter { get; set; }

		//首次装备掉落组
		[ProtoMember(23), SourceField(Title = "首次装备掉落组")]
		public int FirstItemDropGroupID { get; set; }
		
		//来源编号
		public int SourceID { get { return this.CampaignID; } set { this.CampaignID = value; } }

		//来源名称
		public string SourceName { get { return this.Name; } }
        
        //状态
        [SourceField(Order = 0, Title="发布状态")]
        public SourceStatus SourceStatus { get; set; }

        /// <summary>
        /// 表格的版本号
        /// </summary>
        public int SourceVersion { get; set; }
		
		//初始化编辑器
		public void Initialize() {}
	
		//描述
		public string Description
		{
			// Both accessors pass this record and the key "D" to TranslationHelper, so the getter
			// and setter always reach the same text slot.
			get { return TranslationHelper.LoadText(this, "D"); }
			set { TranslationHelper.SaveText(this, "D", value); }
		}


        /// <summary>
        /// 是否限时
        /// </summary>
        public bool IsTimeLimit 
        {
            // Only the TimeLimit campaign type counts as time-limited; the other schedule fields
            // such as PeriodList, StartTime and Duration play no part in this check.
            get 
            {
                return this.Type == CampaignType.TimeLimit;
            }
        }

        /// <summary>
        /// A Duration of zero or less means the stage is open all day. For example, Duration 0
        /// gives true and Duration 60 gives false.
        /// </summary>
        public bool IsAllDay
        {
            get 
            {
                return this.Duration <= 0;
            }
        }

	}

	/// <summary>
	/// Holds one campaign rule as a rule type plus a free-form string value. The binary record uses
	/// tags 1 and 2, and the editor uses a text form built by Serialize and read back by
	/// Deserialize.
	/// </summary>
	[ProtoContract]
	public class CampaignRule : ISourceEntity
	{
		[ProtoMember(1)]
        public CampaignRuleType Type { get; set; }


		[ProtoMember(2)]
		public string Value { get; set; }


		public string Serialize()
		{
			StringBuilder sb = new StringBuilder();
			// The enum is written as its integer, so Deserialize casts that integer straight back.
			// For example, type 2 with value "5" becomes "2^5".
			sb.Append((int)this.Type).Append("^");
			sb.Append(this.Value);
			return sb.ToString();
		}

		public void Deserialize(string data)
		{
			// Any part missing from the text falls back to a default: "3" alone gives Type 3 and
			// an empty Value, and an empty string gives Type 0.
			string[] fields = StringHelper.SplitTrim(data, "^");
			this.Type = (CampaignRuleType)fields.GetInt(0, 0);
			this.Value = fields.GetString(1, string.Empty);

		}

	}

	
}
