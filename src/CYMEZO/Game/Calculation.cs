/*
 * The game's formulas, shared by the client screens and the server: experience tables, energy,
 * hero level and rank caps, power, costs of merging, evolving, breaking through and skill
 * upgrades, and the daily limits that grow with the VIP level. Costs are in Money unless the
 * name says RMB; daily counters passed in are the purchases already made today, so a cost
 * describes the next purchase. VIP levels outside 0..GlobalVar.MaxVIPLevel are clamped.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYMEZO.Game
{
    public class Calculation
    {
        private static Calculation _instance;

        public static Calculation Instance()
        {
            if (_instance == null)
            {
                _instance = new Calculation();
            }
            return _instance;
        }

        /// <summary>
        /// Gems of each charge pack by its index; index 0 is the monthly membership.
        /// </summary>
        private static readonly int[] ChargeRMB = { 300, 3280, 6480, 60, 300, 680, 1280, 1980, 10 };
        private static readonly int[] ChargePay = { 30, 328, 648, 6, 30, 68, 128, 198, 1 };
        /// <summary>
        /// Cumulative VIP experience (charged gems) needed for each VIP level.
        /// </summary>
        private static readonly int[] VIPExp = { 0, 60, 300, 1000, 2000, 5000, 10000, 20000, 50000, 100000, 200000 };

        private static int Vip(int vipLevel)
        {
            return Math.Max(0, Math.Min(GlobalVar.MaxVIPLevel, vipLevel));
        }

        #region experience and energy

        /// <summary>
        /// Experience a user needs in total to reach level. The gamer table needs 100 per level
        /// already reached (level 3 needs 100 + 200 = 300); the VIP table needs VIPExp. Both give 0
        /// past their cap, which callers show as no next level. Curve and Skill read the curve
        /// between level 1 and maxLevel.
        /// </summary>
        public int GetLevelExp(int level, ExpType type, CurveValue curve = null, int maxLevel = 100)
        {
            switch (type)
            {
                case ExpType.Gamer:
                    if (level > GlobalVar.MaxGamerLevel) return 0;
                    return level <= 1 ? 0 : 50 * level * (level - 1);
                case ExpType.VIP:
                    if (level > GlobalVar.MaxVIPLevel) return 0;
                    return VIPExp[Vip(level)];
                default:
                    return curve == null ? 0 : curve.GetCurveValue(level, maxLevel);
            }
        }

        public int GetMaxEnergy(int level)
        {
            return 60 + level;
        }

        /// <summary>
        /// Energy restored since the restore time that has passed: one point at nextRestoreTime and
        /// one more every GlobalVar.EnergyRestoreDuration seconds, at most maxEnergy.
        /// </summary>
        public int CalculateEnergy(DateTime now, DateTime nextRestoreTime, int maxEnergy)
        {
            if (now < nextRestoreTime)
            {
                return 0;
            }
            int ticks = 1 + (int)((now - nextRestoreTime).TotalSeconds / GlobalVar.EnergyRestoreDuration);
            return Math.Min(ticks, maxEnergy);
        }

        /// <summary>
        /// Every level gained restores the full energy of that level.
        /// </summary>
        public int GetGamerLevelUpRestoreEnergy(int oldLevel, int newLevel)
        {
            int energy = 0;
            for (int level = oldLevel + 1; level <= newLevel; level++)
            {
                energy += GetMaxEnergy(level);
            }
            return energy;
        }

        public int GetCampaignRewardExp(CampaignSource campaign)
        {
            return GameValueHelper.Get(campaign.RewardList, GameValueType.Exp);
        }

        #endregion

        #region heroes

        /// <summary>
        /// The level cap before breakthrough (HeroSource.NormalMaxLevel, else the mob's MaxLevel)
        /// plus 10 per breakthrough, never above the mob's curve cap when it has one.
        /// </summary>
        public int GetHeroMaxLevel(int heroID, int mobID, int powerLevel)
        {
            HeroSource hero = DrasaNia.Framework.SourceCache<HeroSource>.GetSource(heroID);
            MobSource mob = DrasaNia.Framework.SourceCache<MobSource>.GetSource(mobID);
            int mobMax = mob != null ? mob.MaxLevel : 0;
            int normal = hero != null && hero.NormalMaxLevel > 0 ? hero.NormalMaxLevel : mobMax;
            int max = normal + 10 * powerLevel;
            return mobMax > 0 ? Math.Min(max, mobMax) : max;
        }

        /// <summary>
        /// One breakthrough per distinct required level of the hero's power-up materials.
        /// </summary>
        public int GetHeroMaxPowerLevel(Hero hero)
        {
            return hero.Data.PowerUpMaterialList.Select(m => m.RequireLevel).Distinct().Count();
        }

        /// <summary>
        /// A rank opens every 10 gamer levels, up to two ranks above the hero's star level.
        /// </summary>
        public int GetHeroMaxRank(int starLevel, int gamerLevel)
        {
            return Math.Min(starLevel + 2, 1 + gamerLevel / 10);
        }

        /// <summary>
        /// Hit points count a tenth, the attacks and defences in full, and every skill level 10.
        /// </summary>
        public int CalculateHeroPower(Hero hero)
        {
            int power = HeroHelper.GetAttributeValue(hero, AttributeType.MaxHitPoint) / 10
                + HeroHelper.GetAttributeValue(hero, AttributeType.PhysicalAttack)
                + HeroHelper.GetAttributeValue(hero, AttributeType.SpellAttack)
                + HeroHelper.GetAttributeValue(hero, AttributeType.PhysicalDefense)
                + HeroHelper.GetAttributeValue(hero, AttributeType.SpellDefense);
            return power + 10 * hero.SkillList.Sum(s => s.Level);
        }

        /// <summary>
        /// A material hero gives its FeedExp plus the experience it has gathered.
        /// </summary>
        public int GerHeroMergeExp(Hero material)
        {
            return material.Data.FeedExp + material.Exp;
        }

        public int GetHeroMergeExp(List<Hero> materials)
        {
            return materials.Sum(h => GerHeroMergeExp(h));
        }

        /// <summary>
        /// 100 per material and level of the target hero (level 10 with three materials: 3000).
        /// </summary>
        public int GetHeroMergeCost(Hero hero, List<Hero> materials)
        {
            return hero.Level * materials.Count * 100;
        }

        public int GetHeroEvolveCost(Hero hero, List<HeroSource> materials)
        {
            return hero.Data.StarLevel * 10000 + hero.Level * materials.Count * 100;
        }

        /// <summary>
        /// Gems that replace missing evolution materials: 50 per star of each missing hero.
        /// </summary>
        public int GetHeroEvolveRMBCost(Hero hero, List<HeroSource> missing)
        {
            return missing.Sum(m => m.StarLevel * 50);
        }

        public int GetHeroPowerUpCost(Hero hero)
        {
            return 10000 * hero.Data.StarLevel * (hero.PowerLevel + 1);
        }

        /// <summary>
        /// 500 per material and level shown (a skill's Level is zero-based: Level 0 is Lv.1).
        /// </summary>
        public int GetHeroUpgradeSkillCost(MobSkill skill, int materialCount)
        {
            return 500 * (skill.Level + 1) * materialCount;
        }

        /// <summary>
        /// Each material gives its SkillExp, doubled when it has the skill being upgraded.
        /// </summary>
        public int GetHeroUpgradeSkillExp(List<Hero> materials, int skillID)
        {
            return materials.Sum(h => h.Data.SkillExp * (h.SkillList.Exists(s => s.SkillID == skillID) ? 2 : 1));
        }

        /// <summary>
        /// Three heroes, one more at gamer level 10 and 20.
        /// </summary>
        public int GetFormationHeroMaxNumber(int gamerLevel)
        {
            return Math.Min(5, 3 + gamerLevel / 10);
        }

        #endregion

        #region purchases

        public int GetPayAmount(int index)
        {
            return ChargePay[index];
        }

        public int GetRMB(int index)
        {
            return ChargeRMB[index];
        }

        public int GetShopRefreshPrice(Shop shop)
        {
            return shop.Data.GetRefreshPrice(shop.DailyRefreshTimes);
        }

        public int GetDailyBuyEnergyCost(int boughtTimes)
        {
            return 50 + 25 * boughtTimes;
        }

        public int GetDailyBuyMoneyCost(int boughtTimes)
        {
            return 10 + 5 * boughtTimes;
        }

        public int GetDailyBuyMoneyValue(int gamerLevel, int boughtTimes)
        {
            return 10000 + 500 * gamerLevel;
        }

        /// <summary>
        /// Purchases one serial purchase makes: up to 10, no more than today's allowance leaves.
        /// </summary>
        public int GetDailyLeftTime(int boughtTimes, int vipLevel)
        {
            return Math.Max(0, Math.Min(10, GetDailyBuyMoneyTimes(vipLevel) - boughtTimes));
        }

        public int GetBuyMoneySerialCost(int boughtTimes, int vipLevel)
        {
            int cost = 0;
            for (int i = 0; i < GetDailyLeftTime(boughtTimes, vipLevel); i++)
            {
                cost += GetDailyBuyMoneyCost(boughtTimes + i);
            }
            return cost;
        }

        public int GetBuyMoneySerialValue(int gamerLevel, int boughtTimes, int vipLevel)
        {
            int value = 0;
            for (int i = 0; i < GetDailyLeftTime(boughtTimes, vipLevel); i++)
            {
                value += GetDailyBuyMoneyValue(gamerLevel, boughtTimes + i);
            }
            return value;
        }

        public int GetArenaBuyCost(int boughtTimes)
        {
            return 20 + 10 * boughtTimes;
        }

        public int GetEliteCampaignResetCost(int resetTimes)
        {
            return 50 * (resetTimes + 1);
        }

        #endregion

        #region VIP limits

        public int GetDailyBuyEnergyTimes(int vipLevel) { return 2 + Vip(vipLevel); }

        public int GetDailyBuyMoneyTimes(int vipLevel) { return 10 + 5 * Vip(vipLevel); }

        public int GetArenaDailyBuyTimes(int vipLevel) { return 1 + Vip(vipLevel); }

        public int GetArenaFreeChallengeTimes(int vipLevel) { return 5 + Vip(vipLevel) / 2; }

        public int GetBattleReviveTimes(int vipLevel) { return 1 + Vip(vipLevel) / 2; }

        public int GetBlackMarketStackNumber(int vipLevel) { return 1 + Vip(vipLevel) / 3; }

        public int GetActiveShopStackNumber(int vipLevel) { return 1 + Vip(vipLevel) / 2; }

        public int GetDailyMaxAutoCampaignTimes(int vipLevel) { return 10 * (1 + Vip(vipLevel)); }

        public int GetEliteCampaignResetTimes(int vipLevel) { return (Vip(vipLevel) + 1) / 2; }

        public int GetLegendResetTime(int vipLevel) { return 1 + Vip(vipLevel) / 2; }

        public int GetMaxDailyChatTimes(int vipLevel) { return 5 * (1 + Vip(vipLevel)); }

        public int GetMaxHeroSlotNumber(int vipLevel) { return 50 + 10 * Vip(vipLevel); }

        public int GetMaxTowerResetTimes(int vipLevel) { return 1 + Vip(vipLevel) / 3; }

        /// <summary>
        /// Highest star level a hero may have to evolve with gems in place of missing materials:
        /// none below VIP 3, then one star more every two VIP levels.
        /// </summary>
        public int GetMaxEvolveRMBHeroStarLevel(int vipLevel) { return Vip(vipLevel) < 3 ? 0 : 1 + Vip(vipLevel) / 2; }

        #endregion
    }
}
