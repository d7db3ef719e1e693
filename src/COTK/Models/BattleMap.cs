/*
 * A width by height battle map; mapUnits holds the units by cell index y * width + x
 * (BattleMapHelper reads and writes it).
 */
using System.Collections.Generic;

namespace COTK.Models
{
    public class BattleMap
    {
        public int width;
        public int height;
        public Dictionary<int, UnitData> mapUnits = new Dictionary<int, UnitData>();

        public BattleMap(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }
}
