/*
 * Describes one guild boss as a protobuf-net record. It links to a battle and gives a maximum
 * level. Three CurveValue fields hold the boss's HP, its score, and the cost to open it, while
 * CostType names the currency of that cost. It also lists buffs from cheering and buffs from
 * counter heroes, drops for display, and reward tiers stored as GuildBossRewardData entries.
 * CounterHeroList holds strings, while both buff lists hold integer IDs. Description is stored
 * through TranslationHelper under the key "D". SourceStatus and SourceVersion carry no ProtoMember
 * tag and are never serialized.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using DrasaNia.Framework;

namespace CYMEZO.Game
{
	[ProtoContract]
	public class GuildBossSource : ISource, ILanguage
	{
		/// <summary>
		/// Creates every list and all three curves, so the editor and readers never meet a null
		/// when the data leaves a field out.
		/// </summary>
		public GuildBossSource()
		{
			this.TextList = new List<TagText>();
            this.DisplayDropList = new List<ItemDrop>();
            this.CheerBuffList = new List<int>();
            this.CounterBuffList = new List<int>();
            this.CounterHeroList = new List<string>();
			this.GuildBossRewardDataList = new List<GuildBossRewardData>();
            // The HP, score and cost curves are each stored as a single CurveValue entity, not a
            // list.
            this.HPCurve = new CurveValue();
            this.ScoreCurve = new CurveValue();
            this.CostCurveValue = new CurveValue();
		}

		//Boss编号
		[ProtoMember(1), SourceField(Title = "Boss编号")]
		public int GuildBossID { get; set; }

		//Boss名称
		[ProtoMember(2), SourceField(Title = "Boss名称")]
		public string Name { get; set; }

		//文字列表
		[ProtoMember(3), SourceField(Title="文字列表", Type=typeof(TagText), SerializeType=SerializeType.ISourceEntityList)]
		public List<TagText> TextList { get; set; }

		//战斗ID
		[ProtoMember(4), SourceField(Title = "战斗ID")]
		public int BattleID { get; set; }

		//最大等级
		[ProtoMember(5), SourceField(Title = "最大等级")]
		public int MaxLevel { get; set; }

		//鼓舞消耗
		[ProtoMember(6), SourceField(Title = "鼓舞消耗")]
		public int CheerCostValue { get; set; }

		//生命曲线
		[ProtoMember(7), SourceField(Title="生命曲线", Type=typeof(CurveValue), SerializeType=SerializeType.ISourceEntity)]
		public CurveValue HPCurve { get; set; }

		//分数曲线
		[ProtoMember(8), SourceField(Title="分数曲线", Type=typeof(CurveValue), SerializeType=SerializeType.ISourceEntity)]
		public CurveValue ScoreCurve { get; set; }

		//开启消耗类型
		[ProtoMember(9), SourceField(Title = "开启消耗类型")]
		public GameValueType CostType { get; set; }

		//开启消耗值
		[ProtoMember(10), SourceField(Title="开启消耗值", Type=typeof(CurveValue), SerializeType=SerializeType.ISourceEntity)]
		public CurveValue CostCurveValue { get; set; }

		//显示掉落列表
		[ProtoMember(11), SourceField(Title="显示掉落列表", Type=typeof(ItemDrop), SerializeType=SerializeType.ISourceEntityList)]
		public List<ItemDrop> DisplayDropList { get; set; }

		//鼓舞增益效果列表
		[ProtoMember(12), SourceField(Title = "鼓舞增益效果列表")]
		public List<int> CheerBuffList { get; set; }

		//天敌列表
		[ProtoMember(13), SourceField(Title = "天敌列表")]
		public List<string> CounterHeroList { get; set; }

		//奖励数据
		[ProtoMember(14), SourceField(Title="奖励数据", Type=typeof(GuildBossRewardData), SerializeType=SerializeType.ISourceEntityList)]
		public List<GuildBossRewardData> GuildBossRewardDataList { get; set; }

		//图片
		[ProtoMember(15), SourceField(Title = "图片")]
		public string Icon { get; set; }

		//天敌增益效果列表
		[ProtoMember(16), SourceField(Title = "天敌增益效果列表")]
		public List<int> CounterBuffList { get; set; }
	
		//来源编号
		public int SourceID { get { return this.GuildBossID; } set { this.GuildBossID = value; } }
		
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
			// The description uses the same "D" key through TranslationHelper as the other tables.
			get { return TranslationHelper.LoadText(this, "D"); }
			set { TranslationHelper.SaveText(this, "D", value); }
		}
	}
}
