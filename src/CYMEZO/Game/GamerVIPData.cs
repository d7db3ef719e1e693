/*
 * Protobuf VIP and payment state for a player: VIP level and experience under IExpUser, a hide
 * flag, charge and usage totals, monthly VIP expiry, charge count and charge rewards.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using DrasaNia.Framework;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class GamerVIPData:IExpUser
    {
        [ProtoMember(1)]
        public Int32 Level
        {
            get;
            set;
        }

        [ProtoMember(2)]
        public Int32 Exp
        {
            get;
            set;
        }
        [ProtoMember(3)]
        public Boolean HideVIP;
        [ProtoMember(4)]
        public Int32 ChargedRMB;
        [ProtoMember(5)]
        public DateTime MonthVIPExpireTime;
        [ProtoMember(6)]
        public Int32 GainRMB;
        [ProtoMember(7)]
        public Int32 UsedRMB;
        [ProtoMember(8)]
        public Int32 ChargeTimes;
        [ProtoMember(9)]
        public List<ChargeReward> ChargeRewardList = new List<ChargeReward>();
        /// <summary>
        /// MinValue and Guid.Empty are the initial values before any charge or reset.
        /// </summary>
        [ProtoMember(10)]
        public DateTime LastChargeTime = DateTime.MinValue;
        [ProtoMember(11)]
        public Guid ChargeRewardResetKey = Guid.Empty;


        #region IExpUser 成员

        public Int32 MaxLevel
        {
            get { return (GlobalVar.MaxVIPLevel); }
        }

        #endregion

        public Int32 DisplayVIPLevel
        {
            // With HideVIP set this returns 0, so Level 5 shows as 0; otherwise it returns Level.
            get { return (this.HideVIP ? 0 : this.Level); }
        }

        public Boolean IsMonthVIP
        {
            get
            {
                // The comparison is inclusive and uses local time; the default expiry of
                // DateTime.MinValue gives false.
                return (DateTime.Now <= this.MonthVIPExpireTime);
            }
        }
    }
}
