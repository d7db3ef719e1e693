/*
 * Hero star levels that the break-through screen tests against.
 */
namespace CYMEZO.Definitions
{
    public enum HeroStarLevel
    {
        HERO_STAR_5 = 5,
        HERO_STAR_6 = 6,
    }
}
