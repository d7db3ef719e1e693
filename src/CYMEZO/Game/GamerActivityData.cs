/*
 * Protobuf activity state for a player: pending rewards, reward history, per-activity daily
 * counts, and the online reward count and next time.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class GamerActivityData
    {
        [ProtoMember(1)]
        public List<Reward> RewardList = new List<Reward>();
        [ProtoMember(2)]
        public List<RewardHistory> RewardHistoryList = new List<RewardHistory>();
        [ProtoMember(3)]
        public List<ActivityHistory> ActivityHistoryList = new List<ActivityHistory>();
        [ProtoMember(4)]
        public Int32 DailyOnlineRewardTimes;
        /// <summary>
        /// Stored as an Int32, not a DateTime.
        /// </summary>
        [ProtoMember(5)]
        public Int32 NextOnlineRewardTime;
    }
}
