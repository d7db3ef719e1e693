/*
 * What a hero list screen lists: FRAGMENTS makes the fragment merge screen show hero fragments.
 */
namespace COTK.Models
{
    public enum HeroListMode
    {
        FRAGMENTS = 1,
    }
}
