/*
 * Defines a claimable reward as static data serialized with protobuf: currency values, item
 * rewards, daily, total and stacking limits, and flags for direct payout and combining. Items are
 * stored as ItemReward entries and exposed as Item objects through the read-only RewardItemList
 * view. SourceID and SourceName alias RewardID and Name. GetCode builds a key from RewardID and
 * CompareValue once and then reuses it.
 */
using System;
using System.Collections.Generic;
using DrasaNia.Framework;
using ProtoBuf;

namespace CYMEZO.Game
{
    /// <summary>
    /// 奖励
    /// </summary>
    [ProtoContract]
    public class RewardSource: IReward, ISource
    {
        public RewardSource()
        {
            // Both lists start empty, so a reward with no currency or no items holds empty lists
            // rather than null.
            RewardValueList = new List<GameValue>();
            RewardItemRewardList = new List<ItemReward>();
        }

        /// <summary>
        /// 编号
        /// </summary>
        [SourceField(Title = "奖励编号")]
        [ProtoMember(1)]
        public int RewardID { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        [ProtoMember(2)]
        [SourceField(Title="奖励名称")]
        public string Name { get; set; }

        /// <summary>
        /// 特征值
        /// </summary>
        [SourceField(Title = "特征值")]
        [ProtoMember(3)]
        public int CompareValue { get; set; }

        /// <summary>
        /// 奖励类型
        /// </summary>
        [ProtoMember(4)]
        [SourceField(Title = "奖励类型")]
        public RewardType Type { get; set; }

        /// <summary>
        /// 货币列表
        /// </summary>
        [ProtoMember(5)]
        [SourceField(Title="奖励值列表", SerializeType = SerializeType.ISourceEntityList, Type = typeof(GameValue))]
        public List<GameValue> RewardValueList { get; set; }

        /// <summary>
        /// 道具奖励列表
        /// </summary>
        [ProtoMember(6)]
        [SourceField(Title="奖励物品列表", SerializeType = SerializeType.ISourceEntityList, Type = typeof(ItemReward))]
        public List<ItemReward> RewardItemRewardList { get; set; }    

        /// <summary>
        /// 每日最大领取数量
        /// </summary>
        [SourceField(Title = "每日最大领取数")]
        [ProtoMember(7)]
        public int MaxDailyNumber { get; set; }

        /// <summary>
        /// 最大领取总数
        /// </summary>
        [ProtoMember(8)]
        [SourceField(Title="最大领取总数")]
        public int MaxTotalNumber { get; set; }

        /// <summary>
        /// 积累最大值
        /// </summary>
        [SourceField(Title = "最大同时存在数")]
        [ProtoMember(9)]
        public int MaxStackNumber { get; set; }

        /// <summary>
        /// 直接奖励
        /// </summary>
        [ProtoMember(10)]
        [SourceField(Title = "是否为直接奖励")]
        public bool IsDirectReward { get; set; }

        /// <summary>
        /// 允许合并
        /// </summary>
        [ProtoMember(11)]
        [SourceField(Title = "允许合并奖励")]
        public bool EnableCombineReward { get; set; }

        /// <summary>
        /// 关联值
        /// </summary>        
        [ProtoMember(12)]
        [SourceField(Title="关联值")]
        public int RelatedValue { get; set; }

        /// <summary>
        /// This property has no ProtoMember attribute, so protobuf-net neither writes nor reads it,
        /// and it is false after deserialization.
        /// </summary>
        public bool IsTradable { get; set; }

        /// <summary>
        /// 道具奖励列表
        /// </summary>
        public List<Item> RewardItemList
        {
            get
            {
                // The list is derived from RewardItemRewardList on every read, and the setter
                // ignores assignments. Item rewards must therefore be changed through
                // RewardItemRewardList.
                return RewardItemRewardList.ToItemList();
            }
            set{}
        }

        #region 实现接口
        
        /// <summary>
        /// 序列号
        /// </summary>
        public int SourceID
        {
            // SourceID is an alias over RewardID, the protobuf field 1 value.
            get{ return RewardID; }
            set { RewardID = value; }
        }

        /// <summary>
        /// 名称
        /// </summary>
        public string SourceName { get { return Name; } }

        /// <summary>
        /// 状态
        /// </summary>
        [SourceField(Order = 0, Title = "发布状态")]
        public SourceStatus SourceStatus { get; set;}

        /// <summary>
        /// 版本
        /// </summary>
        public int SourceVersion { get; set; }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Initialize(){}

        #endregion    
    

        // 获取数据代码
        private string _code;
        /// <summary>
        /// 获取代码
        /// </summary>
        public string GetCode()
        {
            // The code is built only while _code is null or empty, so the first call fixes it for
            // the object's lifetime. RewardID 7 with CompareValue 30 gives "7:30".
            if (string.IsNullOrEmpty(_code))
            {
                _code = string.Format("{0}:{1}", RewardID, this.CompareValue);
            }
            return _code;
        }
    }
}
