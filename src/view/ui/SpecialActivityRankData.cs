/*
 * Pairs a special-activity ranking entry with a rank number; the constructor only stores both.
 */
using CYMEZO.Game;
namespace view.ui
{
    public class SpecialActivityRankData
    {
        public CYMEZO.Game.SpecialActivityRanking SpRanking;
        public int Rank;
        public SpecialActivityRankData(CYMEZO.Game.SpecialActivityRanking SpRanking,int Rank)
        {
            this.SpRanking = SpRanking;
            this.Rank = Rank;
        }
    }
}
