/*
 * Tracks campaign entry windows and per-campaign play progress, resolving each campaign ID to its
 * static CampaignSource on demand. CampaignEntry pairs a campaign with one time window and tells
 * whether that window is over. CampaignHistory keeps daily and total attempts, wins, star level
 * and drop record.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Linq;
using DrasaNia;
using DrasaNia.Framework;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class CampaignEntry
    {
        [ProtoMember(1)]
        public int CampaignID;
        //入口的开始时间。在Campaign的时间范围中，可能存在多个每日时间段，这样玩家不用一直等到Campaign结束才能挑战。
        [ProtoMember(2)]
        public DateTime StartTime;
        //入口的结束时间。在Campaign的时间范围中，可能存在多个每日时间段，这样玩家不用一直等到Campaign结束才能挑战。
        //有可能跨天，作处理的时候要注意跨天问题
        [ProtoMember(3)]
        public DateTime EndTime;

        private CampaignSource _campaign;
        /// <summary>
        /// Reloads from SourceCache only when the cached source fails SourceHelper.ValidateSource
        /// and CampaignID is positive. With an ID of zero or less it returns the cached field,
        /// which is null until something is loaded.
        /// </summary>
        public CampaignSource Data
        {
            get
            {
                if (!SourceHelper.ValidateSource(_campaign) && CampaignID > 0)
                    _campaign = SourceCache<CampaignSource>.GetSource(CampaignID);

                return _campaign;
            }
        }

        /// <summary>
        /// Compares against local DateTime.Now, so the window counts as over from the exact EndTime
        /// onward.
        /// </summary>
        public bool HasExpired { get { return DateTime.Now >= EndTime; } }
    }

    [ProtoContract]
    public class CampaignHistory
    {
        [ProtoMember(1)]
        public int CampaignID;
        [ProtoMember(2)]
        public int DailyTimes;
        [ProtoMember(3)]
        public int TotalTimes;
        [ProtoMember(4)]
        public int WinTimes;
        [ProtoMember(5)]
        public List<int> DropHistoryList = new List<int>();
        [ProtoMember(6)]
        public int StarLevel;
        /// <summary>
        /// 今天进入已经被reset的次数
        /// </summary>
        [ProtoMember(7)]
        public int DailyResetTimes;

        private CampaignSource _campaign;
        public CampaignSource Data
        {
            get
            {
                if (!SourceHelper.ValidateSource(_campaign) && CampaignID > 0)
                    _campaign = SourceCache<CampaignSource>.GetSource(CampaignID);

                return _campaign;
            }
        }

        /// <summary>
        /// True once DropHistoryList holds the value -1; an empty list gives false.
        /// </summary>
        public bool HasAllDropped { get { return DropHistoryList.Contains(-1); } }
    }
}
