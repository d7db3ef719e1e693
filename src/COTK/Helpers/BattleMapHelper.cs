/*
 * Stores and reads map units in a dictionary keyed by the flattened cell index y * width + x, so
 * each cell holds at most one unit and empty cells have no entry.
 */
using UnityEngine;
using COTK.Models;

using model;
using DrasaNia.Framework;
using DrasaNia;
using System.Collections.Generic;

namespace COTK.Helpers
{
    public static class BattleMapHelper
    {
        /// <summary>
        /// Example: with width 10, cell (3, 2) is key 23. A write to a filled cell is ignored and
        /// the first unit stays.
        /// </summary>
        public static void setUnitData(this COTK.Models.BattleMap battleMap, int x, int y,UnitData unitData)
        {
            Dictionary<int, UnitData> mapUnits = battleMap.mapUnits;
            int width = battleMap.width;
            int index = y * width + x;
            if (!mapUnits.ContainsKey(index))
            {
                mapUnits.Add(index, unitData);
            }
        }
        /// <summary>
        /// Coordinates outside the map log a message and return null, the same result as an empty
        /// cell.
        /// </summary>
        public static UnitData getUnitData(this COTK.Models.BattleMap battleMap, int x, int y)
        {
            int width = battleMap.width;
            int height = battleMap.height;
            Dictionary<int, UnitData> mapUnits = battleMap.mapUnits;
            if (x < 0 || x >= width
                || y < 0 || y >= height)
            {
                Debug.Log("index out of range");
                return null;
            }

            if (mapUnits.ContainsKey(y * width + x))
            {
                return mapUnits[y * width + x];
            }
            return null;
        }
    }
}
