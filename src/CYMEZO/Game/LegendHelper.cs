/*
 * Auto-clearing a legend: the campaigns still to clear are the legend's campaigns without a record
 * in its LegendHistory; together they cost the sum of their Cost values in the first one's
 * currency, or GlobalVar.AutoCampaignRMBCost gems each. The screens' lookups of legend entrances
 * and drops are in COTK.Utils.LegendHelper.
 */
using System.Collections.Generic;
using System.Linq;
using DrasaNia.Framework;

namespace CYMEZO.Game
{
    public static class LegendHelper
    {
        private static List<LegendCampaignSource> GetLeftCampaigns(LegendHistory history, int legendID)
        {
            return SourceCache<LegendCampaignSource>.GetSourceList().Where(c => c.LegendID == legendID
                && !history.CampaignHistoryList.Exists(h => h.LegendCampaignID == c.LegendCampaignID)).ToList();
        }

        public static int GetLeftCampaignCount(LegendHistory history, int legendID)
        {
            return GetLeftCampaigns(history, legendID).Count;
        }

        public static GameValue GetAutoLegendCost(LegendHistory history, int legendID)
        {
            List<LegendCampaignSource> left = GetLeftCampaigns(history, legendID).FindAll(c => c.Cost != null);
            GameValue cost = new GameValue();
            if (left.Count > 0)
            {
                cost.Type = left[0].Cost.Type;
                cost.Value = left.Where(c => c.Cost.Type == cost.Type).Sum(c => c.Cost.Value);
            }
            return cost;
        }

        public static int GetAutoLegendRMBCost(LegendHistory history, int legendID)
        {
            return GetLeftCampaignCount(history, legendID) * GlobalVar.AutoCampaignRMBCost;
        }
    }
}
