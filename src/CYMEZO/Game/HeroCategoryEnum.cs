/*
 * Hero categories as the hero lists filter them: HERO is a playable hero (not a material, exp or
 * skill entry).
 */
namespace CYMEZO.Game
{
    public static class HeroCategoryEnum
    {
        public const HeroType HERO = HeroType.Hero;
    }
}
