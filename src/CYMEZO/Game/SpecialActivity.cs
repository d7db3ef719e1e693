/*
 * Protobuf instance of a special activity: status, time window, renew and removal times, priority,
 * string variables and rankings. Data resolves the definition from SourceCache by ID. RenewStatus
 * advances Status through Open, Ongoing and Closed based on the local clock, so it must be called
 * for Status to reflect the current time.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using DrasaNia.Framework;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class SpecialActivity
    {
        [ProtoMember(1)]
        public Guid UniqueID;
        [ProtoMember(2)]
        public Int32 SpecialActivityID;
        [ProtoMember(3)]
        public ActivityStatus Status;
        [ProtoMember(4)]
        public DateTime StartTime;
        [ProtoMember(5)]
        public DateTime EndTime;
        [ProtoMember(6)]
        public DateTime NextRenewTime;
        [ProtoMember(7)]
        public Int32 Priority;
        [ProtoMember(8)]
        public List<String> VarTable = new List<String>();
        [ProtoMember(9)]
        public DateTime RemoveTime;
        [ProtoMember(10)]
        public Boolean EnableGetReward;
        [ProtoMember(11)]
        public List<SpecialActivityRanking> RankingList = new List<SpecialActivityRanking>();

        private SpecialActivitySource _activity;
        public SpecialActivitySource Data
        {
            get
            {
                // Reloads only when the cached definition fails validation and the ID is positive.
                if (!SourceHelper.ValidateSource<SpecialActivitySource>(this._activity) &&
                    this.SpecialActivityID > 0)
                {
                    this._activity = SourceCache<SpecialActivitySource>.GetSource(this.SpecialActivityID);
                }
                return (this._activity);
            }
        }

        /// <summary>
        /// Both checks run in one call, so an Open activity already past EndTime moves straight to
        /// Closed. Any other status is returned unchanged.
        /// </summary>
        public ActivityStatus RenewStatus()
        {
            if ((this.Status == ActivityStatus.Open) && (DateTime.Now >= this.StartTime))
            {
                this.Status = ActivityStatus.Ongoing;
            }
            if ((this.Status == ActivityStatus.Ongoing) && (DateTime.Now >= this.EndTime))
            {
                this.Status = ActivityStatus.Closed;
            }
            return (this.Status);
        }
    }
}
