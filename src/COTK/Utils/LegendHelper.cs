/*
 * Static queries over the cached legend, campaign and hero source tables, checked against the
 * local gamer's hero wiki list or a legend's history. GetLegendEntrance finds the legends whose
 * required hero, or any later form in that hero's evolve chain, the player already has. The
 * campaign methods filter campaign sources by legend ID. The three auto-clear methods share
 * GetLeftCampaigns, so count and both costs always refer to the same set of uncleared campaigns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYMEZO.Game;
using DrasaNia.Framework;

namespace COTK.Utils
{
    public static class LegendHelper
    {
        /// <summary>
        /// Returns each qualifying legend ID once, because the HashSet drops duplicates; the list's
        /// order follows the set's enumeration, not the order of the source list.
        /// </summary>
        public static List<Int32> GetLegendEntrance()
        {
            IEnumerable<LegendSource> legends = SourceCache<LegendSource>.GetSourceList();
            HashSet<Int32> result = new HashSet<Int32>();

            foreach (LegendSource legend in legends)
            {
                Int32 heroID = legend.RequireHeroID;
                HeroSource hero = SourceCache<HeroSource>.GetSource(heroID);
                LocalGamer player = LocalCache.Gamer;
                if(CollectionHelper.Has(player.HeroWikiList, h=>h.HeroID == heroID))
                {
                    result.Add(legend.LegendID);
                }
                else
                {
                    // Walks forward along EvolveID links until the chain ends at a non-positive ID
                    // or an evolved form is in the wiki list; e.g. hero 10 evolving to 11, then
                    // 12, adds the legend if the player has 11 or 12.
                    while(hero.EvolveID > 0)
                    {
                        hero = SourceCache<HeroSource>.GetSource(hero.EvolveID);
                        if(CollectionHelper.Has(player.HeroWikiList, h=>h.HeroID == hero.HeroID))
                        {
                            result.Add(legend.LegendID);
                            break;
                        }
                    }
                }
            }

            return new List<Int32>(result);

        }

        public static List<LegendCampaignSource> GetLegendCampaigns(LegendSource source, Int32 legendID)
        {
            List<LegendCampaignSource> orgSource = new List<LegendCampaignSource>(SourceCache<LegendCampaignSource>.GetSourceList());
            List<LegendCampaignSource> sources = orgSource.FindAll(u => u.LegendID == legendID);
            return sources;
        }

        /// <summary>
        /// Creates one item of count 1 per distinct ItemID in the legend's display drop list, in
        /// order of first appearance; a repeated ItemID is skipped by the Find check.
        /// </summary>
        public static List<Item> GetLegendCampaignsDropItems(LegendSource source, Int32 legendID)
        {
            List<Item> items = new List<Item>(); 
            foreach(ItemDrop drop in source.DisplayDropList)
            {
                Item i = items.Find(it=>it.ItemID == drop.ItemID);
                if(i == null)
                {
                    Item item = ItemHelper.createItem(drop.ItemID, 1);
                    items.Add(item);
                }
            }

            return items;
        }

        // Auto-clearing a legend: the campaigns still to clear are the legend's campaigns without a
        // record in its LegendHistory; together they cost the sum of their Cost values in the first
        // one's currency, or GlobalVar.AutoCampaignRMBCost gems each.
        private static List<LegendCampaignSource> GetLeftCampaigns(LegendHistory history, Int32 legendID)
        {
            return SourceCache<LegendCampaignSource>.GetSourceList().Where(c => c.LegendID == legendID
                && !history.CampaignHistoryList.Exists(h => h.LegendCampaignID == c.LegendCampaignID)).ToList();
        }

        public static Int32 GetLeftCampaignCount(LegendHistory history, Int32 legendID)
        {
            return GetLeftCampaigns(history, legendID).Count;
        }

        public static GameValue GetAutoLegendCost(LegendHistory history, Int32 legendID)
        {
            // Campaigns with a null Cost are dropped before summing; if none remain, the GameValue
            // is returned exactly as constructed.
            List<LegendCampaignSource> left = GetLeftCampaigns(history, legendID).FindAll(c => c.Cost != null);
            GameValue cost = new GameValue();
            if (left.Count > 0)
            {
                cost.Type = left[0].Cost.Type;
                // Only costs of the first campaign's type are summed: costs of type A 100, A 50
                // and B 30 give type A with value 150.
                cost.Value = left.Where(c => c.Cost.Type == cost.Type).Sum(c => c.Cost.Value);
            }
            return cost;
        }

        public static Int32 GetAutoLegendRMBCost(LegendHistory history, Int32 legendID)
        {
            // Counts every left campaign, including those with a null Cost: 3 left at a cost of 5
            // each gives 15.
            return GetLeftCampaignCount(history, legendID) * GlobalVar.AutoCampaignRMBCost;
        }

    }

}
