/*
 * Orders integers ascending by returning the difference x minus y.
 */
using System.Collections.Generic;

namespace COTK.Utils
{
    public class IntComparator : Comparer<int>
    {
        public override int Compare(int x, int y)
        {
            return x - y;
        }
    }
}
