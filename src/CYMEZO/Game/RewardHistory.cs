/*
 * Counts how often one reward, identified by RewardID, has been claimed today and in total, as a
 * record serialized with protobuf that has no logic of its own.
 */
using DrasaNia.Framework;
using ProtoBuf;

namespace CYMEZO.Game 
{
    /// <summary>
    /// 领取记录
    /// </summary>
    [ProtoContract]
    public class RewardHistory
    { 
        public RewardHistory(){}

        /// <summary>
        /// 奖励编号
        /// </summary>
        [ProtoMember(1)]
        public int RewardID {get;set;}

        /// <summary>
        /// 今日次数
        /// </summary>
        [ProtoMember(2)]
        public int DailyNumber {get;set;}

        /// <summary>
        /// 累计次数
        /// </summary>
        [ProtoMember(3)]
        public int TotalNumber {get;set;}
    }
}
