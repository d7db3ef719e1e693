/*
 * Helpers that fill battle units (UnitData) from the static tables and the server's records:
 * spawns, stored tower HP and loot.
 */
using System.Collections.Generic;
using System.Linq;
using COTK.Models;
using CYMEZO.Game;
using DrasaNia.Framework;
using model.hero;

namespace COTK.Helpers
{
    public static class SpawnHelper
    {
        /// <summary>
        /// A spawn's mob at the spawn's level with the mob's skills; IsBoss spawns are BOSS units.
        /// </summary>
        public static UnitData GetUnitData(BattleSpawn spawn)
        {
            UnitData d = new UnitData(spawn.MobID);
            d.level = spawn.Level;
            d.unitType = spawn.IsBoss ? Enumerations.BattleUnitType.BOSS : Enumerations.BattleUnitType.NORMAL;
            MobSource mob = spawn.Data;
            if (mob != null && mob.SkillList != null)
                d.skills.AddRange(mob.SkillList);
            return d;
        }
    }

    public static class TowerHeroHelper
    {
        /// <summary>
        /// Each stored tower hero's HP goes to the unit of that hero's mob.
        /// </summary>
        public static void AssignToUnitDatas(List<TowerHero> towerHeroes, List<HeroContainer> heroes, UnitData[] units)
        {
            foreach (TowerHero th in towerHeroes)
            {
                HeroContainer hc = heroes.Find(h => h.Hero != null && h.Hero.UniqueID == th.HeroID);
                if (hc == null || hc.Hero.Data == null)
                    continue;
                UnitData unit = units.FirstOrDefault(u => u != null && u.ID == hc.Hero.Data.MobID);
                if (unit != null)
                    unit.initHP = th.HP;
            }
        }
    }

    public static class BattleUnitHelpers
    {
        /// <summary>
        /// Deals the dropped items to the units in turn, bosses first.
        /// </summary>
        public static void AssignLoot(List<UnitData> units, List<Item> loots, CampaignSource source)
        {
            if (units == null || units.Count == 0 || loots == null)
                return;
            List<UnitData> order = units.OrderBy(u => u.unitType == Enumerations.BattleUnitType.BOSS ? 0 : 1).ToList();
            for (int i = 0; i < loots.Count; i++)
                order[i % order.Count].loots.Add(loots[i]);
        }
    }
}
