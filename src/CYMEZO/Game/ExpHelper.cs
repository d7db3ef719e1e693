/*
 * Experience gain for anything that levels up (heroes' skills, gamers ...): the experience is
 * added, then the level rises while the total reaches the next level's threshold of the given
 * table, up to MaxLevel.
 */
namespace CYMEZO.Game
{
    public static class ExpHelper
    {
        public static void GainExp(this IExpUser user, int exp, ExpType type, CurveValue curve)
        {
            user.Exp += exp;
            while (user.Level < user.MaxLevel
                && user.Exp >= Calculation.Instance().GetLevelExp(user.Level + 1, type, curve, user.MaxLevel))
            {
                user.Level++;
            }
        }
    }
}
