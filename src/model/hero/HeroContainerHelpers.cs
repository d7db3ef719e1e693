/*
 * Whether a hero can evolve now, by the evolve screen's checks: it has an evolution target, it has
 * reached its NormalMaxLevel (MaxLevel when that is 0 or less) and the gamer holds every material.
 */
using utils;

namespace model.hero
{
    public static class HeroContainerHelpers
    {
        public static bool CanEvolve(HeroContainer hero)
        {
            int requiredLevel = hero.Hero.Data.NormalMaxLevel > 0 ? hero.Hero.Data.NormalMaxLevel : hero.Hero.MaxLevel;
            return hero.Hero.CanEvolve && hero.Hero.Level >= requiredLevel && Calculator.checkHeroEvoMaterial(hero);
        }
    }
}
