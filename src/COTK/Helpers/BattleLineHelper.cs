/*
 * Maps a position along a track to a BattleLine by splitting the length into thirds, and tests
 * whether two lines share a lane, with ALL matching any line.
 */
using COTK.Models;
using System;

namespace COTK.Helpers
{
    public static class BattleLineHelper
    {
        /// <summary>
        /// Example: totalLen 9 and idx 4 give a third of 3 and index 1, the second value of
        /// Enum.GetValues, which is ordered by underlying value.
        /// </summary>
        public static COTK.Models.BattleLine GetLine(int idx, int totalLen)
        {
            // 总长除以3，得到第一条路的长度
            int midLen = Math.Max(1, totalLen / 3);

            // 除以第一条路的长度，得到Index
            int index = Math.Min(idx / midLen, 2);

            // 得到Line
            return (COTK.Models.BattleLine)((COTK.Models.BattleLine[])Enum.GetValues(typeof(COTK.Models.BattleLine))).GetValue(index);
        }

        public static bool IsCollinear(this COTK.Models.BattleLine currentLine, COTK.Models.BattleLine other)
        {
            return currentLine == other || currentLine == BattleLine.ALL || other == BattleLine.ALL;
        }
    }
}
