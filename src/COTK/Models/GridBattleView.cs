/*
 * Defines AttrModifierPair and the fixed battlefield constants: a 16 by 9 map, 3 lines, and a
 * revive cost of 50.
 */
using model;
using COTK.Game;
using COTK.Models;
using COTK.Controllers;
using COTK.Managers;


namespace COTK.Models
{
    public class AttrModifierPair
    {
        public int attrIndex;
        public int value;
        public OBRONEX.BattleModel.IAttrModifier modifier;
    }
    /// <summary>
    /// 战场
    /// </summary>
    public static class BattleConstants
    {
       public static readonly int MAP_WIDTH = 16;
       public static readonly int MAP_HEIGHT = 9;
       public static readonly int LINECOUNT = 3;
       public static readonly int REVIVE_COST = 50;
    }
}
