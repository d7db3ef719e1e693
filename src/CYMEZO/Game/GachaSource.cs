/*
 * Describes one lottery draw as a protobuf-net record. It holds only scalar fields: drop group IDs
 * for normal, first and VIP draws, draw counts, a currency and price, a VIP gate, a daily limit, a
 * free-draw interval in minutes, an optional ticket item and bonus points. The ID fields are plain
 * integers that refer to records kept in other tables. SourceID reads and writes GachaID.
 */
using ProtoBuf;
using DrasaNia.Framework;

namespace CYMEZO.Game
{
	[ProtoContract]
	public class GachaSource : ISource
	{
		/// <summary>
		/// The body is empty because the class has no lists or nested objects to create.
		/// </summary>
		public GachaSource()
		{
		}
		
		//编号
		[ProtoMember(1), SourceField(Title="抽奖编号")]
		public int GachaID { get; set; }
		
		//名称
		[ProtoMember(2), SourceField(Title="名称")]
		public string Name { get; set; }
		
		//抽奖列表
		[ProtoMember(3), SourceField(Title="抽奖列表")]
		public int ItemDropGroupID { get; set; }

        //抽取次数
        [ProtoMember(4), SourceField(Title="抽取次数")]
        public int DropLoopNumber { get; set; }
		
		//最小抽数量
		[ProtoMember(5), SourceField(Title="最小抽数量")]
		public int MinGachaNumber { get; set; }
		
		//最大抽数量
		[ProtoMember(6), SourceField(Title="最大抽数量")]
		public int MaxGachaNumber { get; set; }
		
		//货币
		[ProtoMember(7), SourceField(Title="货币")]
		public GameValueType CostType { get; set; }
		
		//价格
		[ProtoMember(8), SourceField(Title="价格")]
		public int CostValue { get; set; }
		
		//需求VIP等级
		[ProtoMember(9), SourceField(Title="需求VIP等级")]
		public int RequireVIPLevel { get; set; }
		
		//每日限制次数
		[ProtoMember(10), SourceField(Title="每日限制次数")]
		public int MaxDailyNumber { get; set; }

        //免费抽奖间隔
        [ProtoMember(11), SourceField(Title = "免费抽奖间隔", Note="单位：分钟")]
        public int FreeGachaInterval { get; set; }

		//首抽列表
		[ProtoMember(12), SourceField(Title = "首抽列表")]
		public int FirstGachaItemDropGroupID { get; set; }

		//抽奖券
		[ProtoMember(13), SourceField(Title = "抽奖券")]
		public int TicketItemID { get; set; }

		//奖励点数
		[ProtoMember(14), SourceField(Title = "奖励点数")]
		public int RewardValue { get; set; }

		//奖励点数类型
		[ProtoMember(15), SourceField(Title = "奖励点数类型")]
		public GameValueType RewardValueType { get; set; }

		//关联服务器活动ID
		[ProtoMember(16), SourceField(Title = "关联服务器活动ID")]
		public int RelatedSpecialActivityID { get; set; }

		//附加参数
		[ProtoMember(17), SourceField(Title = "附加参数")]
		public string Vars { get; set; }

		//抽奖类型
		[ProtoMember(18), SourceField(Title = "抽奖类型")]
		public GachaType GachaType { get; set; }

		//VIP抽列表
		[ProtoMember(19), SourceField(Title = "VIP抽列表")]
		public int VIPGachaItemDropGroupID { get; set; }

		//VIP抽列表需求VIP等级
		[ProtoMember(20), SourceField(Title = "VIP抽列表需求VIP等级")]
		public int VIPGachaRequireVIPLevel { get; set; }
		
		//来源编号
		public int SourceID { get { return this.GachaID; } set { this.GachaID = value; } }
		
		//来源名称
		public string SourceName { get { return this.Name; } }

        //状态
        [SourceField(Order = 0, Title = "发布状态")]
        public SourceStatus SourceStatus { get; set; }

        /// <summary>
        /// 表格的版本号
        /// </summary>
        public int SourceVersion { get; set; }
		
		//初始化编辑器
		public void Initialize() {}

		/// <summary>
		/// Ticket use is switched on only by a positive item ID. A value of 0 or any negative
		/// number means no ticket; for example, TicketItemID 0 gives false and 1001 gives true.
		/// </summary>
		public bool EnableTicket
		{
			get { return this.TicketItemID > 0; }
		}
	}
}
