/*
 * Power (break-through) levels at which a hero of the matching star level is at its top: 3 for
 * five-star heroes, 6 for six-star heroes.
 */
namespace CYMEZO.Definitions
{
    public enum HeroPowerLevel
    {
        HERO_POWER_3 = 3,
        HERO_POWER_6 = 6,
    }
}
