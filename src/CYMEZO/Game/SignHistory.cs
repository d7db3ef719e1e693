using ProtoBuf;

namespace CYMEZO.Game
{
	/// <summary>
	/// 签到历史
	/// </summary>
	[ProtoContract]
	public class SignHistory
	{
		/// <summary>
		/// 月份
		/// </summary>
		[ProtoMember(1)]
		public int Month;

		/// <summary>
		/// 日期
		/// </summary>
		[ProtoMember(2)]
		public int Day;

		/// <summary>
		/// 领取次数
		/// </summary>
		[ProtoMember(3)]
		public int RewardTimes;

		/// <summary>
		/// 获取VIP奖励
		/// </summary>
		public bool HasGainVIPReward { get { return RewardTimes >= 2; } }
	}
}
