/*
 * Hero figures for the screens: a formation's power is the sum of its heroes' powers
 * (Calculation.CalculateHeroPower); a hero's evolution materials are the heroes its static data
 * lists (EvolveMaterialList), each available when the gamer owns a hero of that ID other than the
 * one evolving and other than those already counted for an earlier material.
 */
using System.Collections.Generic;
using CYMEZO.Game;
using model.hero;

namespace utils
{
    public class Calculator
    {
        public static int calculatorFormationPower(List<HeroContainer> heroes)
        {
            int power = 0;
            foreach (HeroContainer hero in heroes)
            {
                if (hero != null && hero.Hero != null)
                {
                    power += Calculation.Instance().CalculateHeroPower(hero.Hero);
                }
            }
            return power;
        }

        public static List<heroEvoData> getHeroEvoMaterial(HeroContainer hero)
        {
            List<heroEvoData> materials = new List<heroEvoData>();
            List<HeroContainer> used = new List<HeroContainer>();
            foreach (int heroID in hero.Hero.Data.EvolveMaterialList)
            {
                HeroContainer owned = LocalCache.Gamer.HeroList.Find(h => h != hero && h.Hero.HeroID == heroID && !used.Contains(h));
                if (owned != null)
                {
                    used.Add(owned);
                }
                materials.Add(new heroEvoData { heroID = heroID, isAvaliable = owned != null });
            }
            return materials;
        }

        public static bool checkHeroEvoMaterial(HeroContainer hero)
        {
            return getHeroEvoMaterial(hero).TrueForAll(m => m.isAvaliable);
        }
    }
}
