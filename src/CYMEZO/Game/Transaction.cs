using System;
using ProtoBuf;

namespace CYMEZO.Game
{
	/// <summary>
	/// 交易：用来让玩家在下次登录时得收到通知
	/// </summary>
	[ProtoContract]
	public class Transaction
	{
		/// <summary>
		/// 玩家编号
		/// </summary>
		[ProtoMember(1)]
		public Guid GamerID;

		/// <summary>
		/// 交易类型
		/// </summary>
		[ProtoMember(2)]
		public TransactionType Type;

		/// <summary>
		/// 关联数据
		/// </summary>
		[ProtoMember(3)]
		public Byte[] Data;

		/// <summary>
		/// 过期时间
		/// </summary>
		[ProtoMember(4)]
		public DateTime ExpiredTime;
	}

    /// <summary>
    /// 充值货币
    /// </summary>
    [ProtoContract]
    public class ChargeRMBTransaction
    {
        /// <summary>
        /// RMB编号
        /// </summary>
        [ProtoMember(1)]
        public int RMBIndex;

        /// <summary>
        /// 充值金额
        /// </summary>
        [ProtoMember(2)]
        public double ChargeFee;

        /// <summary>
        /// 充值方式
        /// </summary>
        [ProtoMember(3)]
        public DepositType DepositType;

        /// <summary>
        /// 充值号码
        /// </summary>
        [ProtoMember(4)]
        public string OrderID;
    }

    /// <summary>
    /// 获取奖励事务
    /// </summary>
    [ProtoContract]
    public class AddRewardTransaction
    {
        /// <summary>
        /// 获取方式
        /// </summary>
        [ProtoMember(1)]
        public DepositType DepositType;

        /// <summary>
        /// 奖励编号
        /// </summary>
        [ProtoMember(2)]
        public int RewardID;

        /// <summary>
        /// 奖励
        /// </summary>
        [ProtoMember(3)]
        public Reward Reward;
    }

    /// <summary>
    /// 添加好友事务
    /// </summary>
    [ProtoContract]
    public class AddFriendTransaction
    {
        /// <summary>
        /// 角色编号
        /// </summary>
        [ProtoMember(1)]
        public Guid GamerID;
    }

    /// <summary>
    /// 更新目标事务
    /// </summary>
    [ProtoContract]
    public class UpdateObjectiveTransaction
    {
        /// <summary>
        /// 目标类型
        /// </summary>
        [ProtoMember(1)]
        public ObjectiveTriggerType TriggerType;

        /// <summary>
        /// 关联数据
        /// </summary>
        [ProtoMember(2)]
        public int TriggerValue;

        /// <summary>
        /// 完成数
        /// </summary>
        [ProtoMember(4)]
        public int Status;

        /// <summary>
        /// 是否修改完成数
        /// </summary>
        [ProtoMember(5)]
        public bool ModifyStatus;
    }

    /// <summary>
    /// 添加邮件事务
    /// </summary>
    [ProtoContract]
    public class AddMailTransaction
    {
        /// <summary>
        /// 邮件编号
        /// </summary>
        [ProtoMember(1)]
        public Guid MailID;

        /// <summary>
        /// 奖励
        /// </summary>
        [ProtoMember(2)]
        public Reward Reward;
    }

    /// <summary>
    /// 退款
    /// </summary>
    [ProtoContract]
    public class RefundRMBTransaction
    {
        /// <summary>
        /// 退款金额
        /// </summary>
        [ProtoMember(2)]
        public int RMB;
    }

    /// <summary>
    /// 点赞事务
    /// </summary>
    [ProtoContract]
    public class LikeTransaction
    {
        /// <summary>
        /// 增加金额
        /// </summary>
        [ProtoMember(1)]
        public int AddMoney;
    }

    /// <summary>
    /// 公会事务
    /// </summary>
    [ProtoContract]
    public class SetGuildTransaction
    {
        /// <summary>
        /// 公会编号
        /// </summary>
        [ProtoMember(1)]
        public Guid GuildID;

        /// <summary>
        /// 公会名字
        /// </summary>
        [ProtoMember(2)]
        public string GuildName;

        /// <summary>
        /// 公会职位
        /// </summary>
        [ProtoMember(3)]
        public Title GuildTitle;

        /// <summary>
        /// 退出时间
        /// </summary>
        [ProtoMember(4)]
        public DateTime ExitsTime;

        /// <summary>
        /// 当前货币
        /// </summary>
        [ProtoMember(5)]
        public int TotalMoney;
    }
}
