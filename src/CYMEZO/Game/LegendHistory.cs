/*
 * Tracks progress through a legend: daily resets, per-campaign reward flags, an overall reward
 * flag and a count of finished campaigns. Each LegendCampaignHistory resolves its ID to a
 * LegendCampaignSource on first valid access.
 */
using ProtoBuf;
using System.Collections.Generic;
using DrasaNia;
using DrasaNia.Framework;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class LegendHistory
    {
        [ProtoMember(1)]
        public int LegendID;
        [ProtoMember(2)]
        public int DailyResetTimes;
        [ProtoMember(3)]
        public List<LegendCampaignHistory> CampaignHistoryList = new List<LegendCampaignHistory>();
        //已经领奖的标记
        [ProtoMember(4)]
        public bool HasRewarded;
        //已经完成的圣战副本的数量
        [ProtoMember(5)]
        public int FinishedCount;

    }

    [ProtoContract]
    public class LegendCampaignHistory
    {
        [ProtoMember(1)]
        public int LegendCampaignID;
        [ProtoMember(2)]
        public bool HasRewarded;

        private LegendCampaignSource _campaign;
        /// <summary>
        /// Fetches from SourceCache only when the cached source fails validation and
        /// LegendCampaignID is positive. Otherwise it returns the cached field as is.
        /// </summary>
        public LegendCampaignSource Data
        {
            get
            {
                if (!SourceHelper.ValidateSource(_campaign) && LegendCampaignID > 0)
                    _campaign = SourceCache<LegendCampaignSource>.GetSource(LegendCampaignID);

                return _campaign;
            }
        }
    }
}
