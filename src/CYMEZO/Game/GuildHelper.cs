/*
 * Prices of liking (worshipping) a guild member: the money a like costs and the energy it gives
 * the one who likes; a super like costs more and gives more.
 */
namespace CYMEZO.Game
{
    public static class GuildHelper
    {
        public static int GetLikeCost(LikeType type)
        {
            return type == LikeType.Supper ? 20000 : 2000;
        }

        public static int GetLikeEnergy(LikeType type)
        {
            return type == LikeType.Supper ? 10 : 2;
        }
    }
}
