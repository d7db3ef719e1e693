/*
 * An activity configuration row. The editor uses it through its SourceField attributes, and it is
 * stored through its ProtoMember tags. Times are whole minutes counted from midnight. Duration is
 * for display only, and any negative value makes IsAllDay true. Initialize must run before effects
 * are used in order, since it sorts EffectList by each effect's Order. Description is not a stored
 * field: it is read and written through TranslationHelper under the key "D".
 */
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using DrasaNia.Framework;
using System;

namespace CYMEZO.Game {
	/// <summary>
	/// 活动数据
	/// </summary>
	[ProtoContract]
	public class ActivitySource : ICommonRequirement, ILanguage, ISource {

		/// <summary>
		/// The lists start empty rather than null, so a newly created row can be edited at once.
		/// Without this, Initialize's OrderBy would throw on a null EffectList.
		/// </summary>
		public ActivitySource() {
			TextList = new List<TagText>();
			EffectList = new List<GameEffect>();
			PeriodList = new List<Period>();
		}

		/// <summary>
		/// 编号
		/// </summary>
		[ProtoMember(1)]
		[SourceField(Title = "活动编号")]
		public int ActivityID { get; set; }

		/// <summary>
		/// 名称
		/// </summary>
		[SourceField(Title = "活动名称")]
		[ProtoMember(2)]
		public string Name { get; set; }

		/// <summary>
		/// 文本列表
		/// </summary>
		[SourceField(Title = "文字列表", SerializeType = SerializeType.ISourceEntityList, Type = typeof(TagText))]
		[ProtoMember(3)]
		public List<TagText> TextList { get; set; }

		/// <summary>
		/// 活动类型
		/// </summary>
		[ProtoMember(4)]
		[SourceField(Title = "活动类型")]
		public ActivityType Type { get; set; }

		/// <summary>
		/// 可参加时长（单位：分钟）
		/// </summary>
		[SourceField(Title = "持续时间", Note = "仅用于显示从几点到几点（单位：分钟），-1代表全天")]
		[ProtoMember(5)]
		public int Duration { get; set; }

		/// <summary>
		/// 开始时间（0点开始计算）
		/// </summary>
		[ProtoMember(6)]
		[SourceField(Title = "开始时间")]
		public int StartTime { get; set; }

		/// <summary>
		/// 报名结束时间
		/// </summary>
		[SourceField(Title = "报名结束时间", Note = "超过结束时间即无法参加")]
		[ProtoMember(7)]
		public int PrepareEndTime { get; set; }

		/// <summary>
		/// 效果列表
		/// </summary>
		[ProtoMember(8)]
		[SourceField(Title = "效果列表", SerializeType = SerializeType.ISourceEntityList, Type = typeof(GameEffect))]
		public List<GameEffect> EffectList { get; set; }

		/// <summary>
		/// 需求等级
		/// </summary>
		[SourceField(Title = "需求等级")]
		[ProtoMember(9)]
		public int RequireLevel { get; set; }

		/// <summary>
		/// 最大报名次数
		/// </summary>
		[SourceField(Title = "每日最大次数")]
		[ProtoMember(10)]
		public int MaxDailyNumber { get; set; }

		/// <summary>
		/// 活动日期
		/// </summary>
		[SourceField(Title = "活动日期(周)", SerializeType = SerializeType.ISourceEntityList, Type = typeof(Period))]
		[ProtoMember(11)]
		public List<Period> PeriodList { get; set; }

		/// <summary>
		/// 关联编号
		/// </summary>
		[SourceField(Title = "关联编号")]
		[ProtoMember(12)]
		public int RelatedID { get; set; }

		[ProtoMember(13)]
		[SourceField(Title = "允许自由进入")]
		public bool EnableJoinFree { get; set; }

		/// <summary>
		/// 来源ID
		/// </summary>
		public int SourceID {
			// SourceID is an alias of ActivityID, so setting either one changes both.
			get {
				return ActivityID;
			}
			set {
				ActivityID = value;
			}
		}

		/// <summary>
		/// 来源名称
		/// </summary>
		public string SourceName {
			get {
				// SourceName returns Name as is, including null when no name is set.
				return Name;
			}
		}

		/// <summary>
		/// 是否已发布
		/// </summary>
		[SourceField(Order = 0, Title = "发布状态")]
		public SourceStatus SourceStatus { get; set; }

		/// <summary>
		/// SourceVersion and SourceStatus carry no ProtoMember, so neither is written with the
		/// protobuf data. SourceVersion also has no SourceField, so the editor does not show it.
		/// </summary>
		public int SourceVersion { get; set; }

		/// <summary>
		/// 初始化配置
		/// </summary>
		public void Initialize() {
			// OrderBy is a stable sort and builds a new list. Effects with Orders 3, 1, 3 come out
			// as 1, then the two 3s in their original order. Code holding the old list reference
			// does not see the new order.
			EffectList = EffectList.OrderBy(e => e.Order).ToList();
		}

		/// <summary>
		/// 描述
		/// </summary>
		public string Description {
			get {
				// The text is fetched through TranslationHelper for this object under the tag "D".
				// The setter stores it the same way, so nothing here keeps a local copy.
				return TranslationHelper.LoadText(this, "D");
			}
			set {
				TranslationHelper.SaveText(this, "D", value);
			}
		}

		/// <summary>
		/// 始终可参加
		/// </summary>
		public bool IsAllDay { get { return Duration < 0; } }
	}
}
