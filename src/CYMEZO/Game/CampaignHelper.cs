/*
 * Campaign lookups and rules. A stage's Prefix is "chapter-scene-index" (e.g. "1-2-3"); a stage
 * opens once the gamer has the level it requires and has won every stage it requires. A chapter's
 * star box is the RewardSource of the campaign type's star reward whose RelatedValue is the
 * chapter (CategoryID) and whose CompareValue is the stars needed. Filter applies a stage's
 * formation rules: rules on each hero (star, rank, level, gender, country, prime type, excluded
 * names) decide which heroes pass, rules on the team (number, included names, at least one ...)
 * pass or fail as a whole; the out list holds the rules the team meets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DrasaNia.Framework;
using model.hero;

namespace CYMEZO.Game
{
    public static class CampaignHelper
    {
        public static CampaignHistory GetCampaignHistory(LocalGamer gamer, int battleID)
        {
            return gamer.CampaignHistoryList.Find(h => h.Data != null && h.Data.BattleID == battleID);
        }

        public static CampaignHistory GetCampaignHistoryByCampaignID(LocalGamer gamer, int campaignID)
        {
            return gamer.CampaignHistoryList.Find(h => h.CampaignID == campaignID);
        }

        /// <summary>
        /// The gamer's furthest Normal stage (highest CampaignID); before the first one, an empty
        /// history (CampaignID 0).
        /// </summary>
        public static CampaignHistory GetCampaignLast(LocalGamer gamer)
        {
            return gamer.CampaignHistoryList.Where(h => h.Data != null && h.Data.Type == CampaignType.Normal)
                .OrderBy(h => h.CampaignID).LastOrDefault() ?? new CampaignHistory();
        }

        public static CampaignSource GetCampaignSourceByBattleID(LocalGamer gamer, int battleID)
        {
            CampaignHistory history = GetCampaignHistory(gamer, battleID);
            return history != null ? history.Data : SourceCache<CampaignSource>.GetSourceList().Find(c => c.BattleID == battleID);
        }

        public static CampaignSource GetCampaignSourceByPrefix(string prefix, CampaignType type)
        {
            return SourceCache<CampaignSource>.GetSourceList().Find(c => c.Type == type && c.Prefix == prefix);
        }

        public static List<CampaignSource> GetCampaignSourceByChapter(int chapter, int scene, CampaignType type)
        {
            string start = chapter + "-" + scene + "-";
            return SourceCache<CampaignSource>.GetSourceList().FindAll(c => c.Type == type && c.Prefix.StartsWith(start));
        }

        public static List<CampaignSource> GetCampaignSourceByChapterInScene(int chapter, CampaignType type)
        {
            string start = chapter + "-";
            return SourceCache<CampaignSource>.GetSourceList().FindAll(c => c.Type == type && c.Prefix.StartsWith(start));
        }

        /// <summary>
        /// Stars the logged-in gamer has won on these stages.
        /// </summary>
        public static int GetCampaignStarByCampaignSource(List<CampaignSource> campaignList)
        {
            return campaignList.Sum(c =>
            {
                CampaignHistory history = GetCampaignHistoryByCampaignID(LocalCache.Gamer, c.CampaignID);
                return history != null ? history.StarLevel : 0;
            });
        }

        /// <summary>
        /// Whether the logged-in gamer may enter the stage "chapter-scene-index" of this type.
        /// </summary>
        public static bool CheckCampaignBattleCanOpen(int chapter, int scene, int index, CampaignType type)
        {
            CampaignSource source = GetCampaignSourceByPrefix(chapter + "-" + scene + "-" + index, type);
            LocalGamer gamer = LocalCache.Gamer;
            if (source == null || gamer.Level < source.RequireLevel)
            {
                return false;
            }
            return source.RequireCampaignList.TrueForAll(id =>
            {
                CampaignHistory history = GetCampaignHistoryByCampaignID(gamer, id);
                return history != null && history.StarLevel > 0;
            });
        }

        /// <summary>
        /// The boss of a battle as a hero: the hero whose mob is the boss spawn's, at the spawn's
        /// level; null when the battle has no boss hero.
        /// </summary>
        public static HeroContainer getBattleBoss(int battleID)
        {
            BattleSource battle = SourceCache<BattleSource>.GetSource(battleID);
            BattleSpawn boss = battle == null ? null : battle.SpawnList.Find(s => s.IsBoss);
            HeroSource hero = boss == null ? null : SourceCache<HeroSource>.GetSourceList().Find(h => h.MobID == boss.MobID);
            if (hero == null)
            {
                return null;
            }
            return new HeroContainer(new Hero { HeroID = hero.HeroID, Level = boss.Level, Rank = 1 }) { mobID = boss.MobID };
        }

        private static List<RewardSource> GetChapterRewardList(CampaignSource campaign)
        {
            RewardType type = campaign.Type == CampaignType.Elite ? RewardType.EliteCampaignStarReward : RewardType.NormalCampaignStarReward;
            return SourceCache<RewardSource>.GetSourceList()
                .Where(r => r.Type == type && r.RelatedValue == campaign.CategoryID).OrderBy(r => r.CompareValue).ToList();
        }

        /// <summary>
        /// The chapter's first star box.
        /// </summary>
        public static RewardSource GetCampaignChapterReward(CampaignSource campaign)
        {
            return GetChapterRewardList(campaign).FirstOrDefault();
        }

        /// <summary>
        /// The chapter's star box for the stars won on these stages: the highest one reached, or
        /// the first while none is.
        /// </summary>
        public static RewardSource GetCampaignChapterReward(List<CampaignHistory> historyList, CampaignSource campaign)
        {
            int stars = historyList.Sum(h => h.StarLevel);
            List<RewardSource> rewardList = GetChapterRewardList(campaign);
            return rewardList.LastOrDefault(r => r.CompareValue <= stars) ?? rewardList.FirstOrDefault();
        }

        public static List<Hero> Filter(List<CampaignRule> ruleList, List<Hero> heroList, out List<CampaignRule> matchedRuleList)
        {
            List<Hero> passed = heroList.FindAll(h => ruleList.TrueForAll(r => !IsHeroRule(r) || MatchHero(r, h)));
            matchedRuleList = ruleList.FindAll(r => IsHeroRule(r) ? heroList.TrueForAll(h => MatchHero(r, h)) : MatchTeam(r, heroList));
            return passed;
        }

        private static bool IsHeroRule(CampaignRule rule)
        {
            switch (rule.Type)
            {
                case CampaignRuleType.Number:
                case CampaignRuleType.IncName:
                case CampaignRuleType.AtLeastOneMale:
                case CampaignRuleType.AtLeastOneFemale:
                case CampaignRuleType.AtLeastOneStr:
                case CampaignRuleType.AtLeastOneAgi:
                case CampaignRuleType.AtLeastOneInt:
                    return false;
                default:
                    return true;
            }
        }

        private static int IntValue(CampaignRule rule)
        {
            int value;
            int.TryParse(rule.Value, out value);
            return value;
        }

        private static bool MatchTeam(CampaignRule rule, List<Hero> heroList)
        {
            switch (rule.Type)
            {
                case CampaignRuleType.Number:
                    return heroList.Count <= IntValue(rule);
                case CampaignRuleType.IncName:
                    return heroList.Exists(h => rule.Value.SplitTrim(",").Contains(h.Data.Name));
                case CampaignRuleType.AtLeastOneMale:
                    return heroList.Exists(h => h.Mob.Gender == Gender.Male);
                case CampaignRuleType.AtLeastOneFemale:
                    return heroList.Exists(h => h.Mob.Gender == Gender.Female);
                case CampaignRuleType.AtLeastOneStr:
                    return heroList.Exists(h => h.Mob.PrimeType == PrimeType.Strength);
                case CampaignRuleType.AtLeastOneAgi:
                    return heroList.Exists(h => h.Mob.PrimeType == PrimeType.Agility);
                default:
                    return heroList.Exists(h => h.Mob.PrimeType == PrimeType.Intelligence);
            }
        }

        private static bool MatchHero(CampaignRule rule, Hero hero)
        {
            int value = IntValue(rule);
            switch (rule.Type)
            {
                case CampaignRuleType.ExcName: return !rule.Value.SplitTrim(",").Contains(hero.Data.Name);
                case CampaignRuleType.StarGreaterThan: return hero.Data.StarLevel > value;
                case CampaignRuleType.StarLessThan: return hero.Data.StarLevel < value;
                case CampaignRuleType.StarEqualTo: return hero.Data.StarLevel == value;
                case CampaignRuleType.RankGreaterThan: return hero.Rank > value;
                case CampaignRuleType.RankLessThan: return hero.Rank < value;
                case CampaignRuleType.RankEqualTo: return hero.Rank == value;
                case CampaignRuleType.LevelGreaterThan: return hero.Level > value;
                case CampaignRuleType.LevelLessThan: return hero.Level < value;
                case CampaignRuleType.LevelEqualTo: return hero.Level == value;
                case CampaignRuleType.AllMale: return hero.Mob.Gender == Gender.Male;
                case CampaignRuleType.AllFemale: return hero.Mob.Gender == Gender.Female;
                case CampaignRuleType.AllShu: return hero.Data.FactionType == FactionType.Shu;
                case CampaignRuleType.AllWei: return hero.Data.FactionType == FactionType.Wei;
                case CampaignRuleType.AllWu: return hero.Data.FactionType == FactionType.Wu;
                case CampaignRuleType.AllQun: return hero.Data.FactionType == FactionType.Qun;
                case CampaignRuleType.NoShu: return hero.Data.FactionType != FactionType.Shu;
                case CampaignRuleType.NoWei: return hero.Data.FactionType != FactionType.Wei;
                case CampaignRuleType.NoWu: return hero.Data.FactionType != FactionType.Wu;
                case CampaignRuleType.NoQun: return hero.Data.FactionType != FactionType.Qun;
                case CampaignRuleType.NoHan: return hero.Data.FactionType != FactionType.Han;
                case CampaignRuleType.AllStr: return hero.Mob.PrimeType == PrimeType.Strength;
                case CampaignRuleType.AllAgi: return hero.Mob.PrimeType == PrimeType.Agility;
                case CampaignRuleType.AllInt: return hero.Mob.PrimeType == PrimeType.Intelligence;
                default: return true;
            }
        }
    }
}
