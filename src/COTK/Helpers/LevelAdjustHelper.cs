/*
 * Tower opponents are levelled to the gamer's team: the shift that brings the opponents' average
 * level to the team's average level, plus one level for every five floors climbed.
 */
using System;
using System.Linq;

namespace COTK.Helpers
{
    public static class LevelAdjustHelper
    {
        public static int AdjustLevel(int[] teamLevels, int[] opponentLevels, int floor)
        {
            double team = teamLevels.Length > 0 ? teamLevels.Average() : 0;
            double opponents = opponentLevels.Length > 0 ? opponentLevels.Average() : 0;
            return (int)Math.Round(team - opponents) + Math.Max(floor - 1, 0) / 5;
        }
    }
}
