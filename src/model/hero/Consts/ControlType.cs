/*
 * Who controls a hero: CONTROL_FRIEND is the gamer's own playable hero.
 */
using CYMEZO.Game;

namespace model.hero.Consts
{
    public static class ControlType
    {
        public const HeroType CONTROL_FRIEND = HeroType.Hero;
    }
}
