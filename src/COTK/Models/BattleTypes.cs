/*
 * Small battle enums and the battle event: the lanes of the line battle (ALL matches every lane),
 * the battle modes a scene runs, the unit kinds placed on a map, and events raised on a unit.
 */
using model;

namespace COTK.Models
{
    /// <summary>
    /// The three lanes in track order, then ALL.
    /// </summary>
    public enum BattleLine
    {
        TOP,
        MIDDLE,
        BOTTOM,
        ALL
    }

    public enum BattleMode
    {
        BATTLE_PVE,
        BATTLE_PVP,
        BATTLE_BOSS,
        BATTLE_LEGEND,
        BATTLE_TOWER,
        BATTLE_WINGUP
    }

    public class Enumerations
    {
        public enum BattleUnitType
        {
            NORMAL,
            BOSS,
            STATIC_UNIT
        }
    }

    public enum BattleEventType
    {
        AURA_TRIGGERED,
        CHAIN_TRIGGERED
    }

    /// <summary>
    /// A GameEvent raised by the battle itself: its type and text arguments (an aura's name, the
    /// chain promotion text).
    /// </summary>
    public class BattleEvent : GameEvent
    {
        private readonly BattleEventType type;

        public BattleEvent(BattleEventType type)
        {
            this.type = type;
        }

        public BattleEventType getType()
        {
            return type;
        }

        public void AddArg(string arg)
        {
            addArgs(arg);
        }
    }
}
