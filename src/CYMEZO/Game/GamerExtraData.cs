/*
 * Protobuf miscellaneous player state: validation status, mail list and renew time, sign-in days
 * and rewards, shops, gacha state, daily money purchases, guide step, name change count and daily
 * chat count.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using DrasaNia.Framework;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class GamerExtraData
    {
        [ProtoMember(1)]
        public AddicateValidationStatus AddicatedValidationStatus;
        /// <summary>
        /// Defaults to the local time at construction.
        /// </summary>
        [ProtoMember(2)]
        public DateTime LastRenewMailTime = DateTime.Now;
        [ProtoMember(3)]
        public List<MailRecord> MailList = new List<MailRecord>();
        /// <summary>
        /// Sign days are stored as Int32 values rather than dates.
        /// </summary>
        [ProtoMember(4)]
        public Int32 LastSignDay;
        [ProtoMember(5)]
        public Int32 ContinueSignDay;
        [ProtoMember(6)]
        public Int32 DailySignRewardTimes;
        [ProtoMember(7)]
        public List<Shop> ShopList = new List<Shop>();
        [ProtoMember(8)]
        public List<Gacha> GachaList = new List<Gacha>();
        [ProtoMember(9)]
        public Int32 DailyBuyMoneyTimes;
        [ProtoMember(10)]
        public Int32 LastGuideStep;
        [ProtoMember(11)]
        public Int32 ModifyNameTimes;
        [ProtoMember(12)]
        public Int32 DailyChatTimes;
    }
}
