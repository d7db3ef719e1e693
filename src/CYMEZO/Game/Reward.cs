/*
 * Holds a granted reward as a record serialized with protobuf: its ID and name, how it is
 * deposited, currency values, concrete Item objects, and flags for daily, direct and
 * special-activity rewards. Unlike RewardSource, it holds items directly as Item objects rather
 * than as ItemReward entries, and its items are serialized with it. The constructor makes both
 * lists non-null, so an empty reward has empty lists.
 */
using System.Collections.Generic;
using DrasaNia.Framework;
using ProtoBuf;

namespace CYMEZO.Game
{
    /// <summary>
    /// 奖励
    /// </summary>
    [ProtoContract]
    public class Reward: IReward
    {
        public Reward()
        {
            RewardValueList = new List<GameValue>();
            // Items live here as full Item objects in protobuf field 5, with no conversion step.
            RewardItemList = new List<Item>();
        }

        /// <summary>
        /// 奖励编号
        /// </summary>
        [ProtoMember(1)]
        public int RewardID { get; set; }

        /// <summary>
        /// 奖励名称
        /// </summary>
        [ProtoMember(2)]
        public string RewardName { get; set; }

        /// <summary>
        /// 存入类型
        /// </summary>
        [ProtoMember(3)]
        public DepositType DepositType { get; set;}

        /// <summary>
        /// 货币列表
        /// </summary>
        [ProtoMember(4)] 
        public List<GameValue> RewardValueList { get; set; }

        /// <summary>
        /// 道具列表
        /// </summary>
        [ProtoMember(5)]
        public List<Item> RewardItemList { get; set; }

        /// <summary>
        /// 是否为日常
        /// </summary>
        [ProtoMember(6)]
        public bool IsDaily { get; set;}

        /// <summary>
        /// 直接奖励
        /// </summary>
        [ProtoMember(7)]
        public bool IsDirect { get; set; }

        /// <summary>
        /// 关联值
        /// </summary> 
        [ProtoMember(8)]
        public int RelatedValue { get; set; }

        /// <summary>
        /// 是否为特殊活动
        /// </summary>
        [ProtoMember(9)]
        public bool IsSpecialActivity { get; set; }
    }
}
