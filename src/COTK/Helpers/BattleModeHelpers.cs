/*
 * Maps each server BattleType to the BattleMode the battle scene runs. BattleInfoHelper uses it
 * for Arena and Tower, while it sets the other modes directly. Any unlisted type falls back to
 * BATTLE_PVE.
 */
using UnityEngine;
using CYMEZO.Game;
using COTK.Models;

namespace COTK.Helpers
{
	public static class BattleModeHelpers {
        public static BattleMode GetBattleMode(this BattleType battleType)
        {
            switch (battleType)
            {
                case BattleType.Arena:
                    return BattleMode.BATTLE_PVP;
                case BattleType.Campaign:
                    return BattleMode.BATTLE_PVE;
				case BattleType.Legend:
                    return BattleMode.BATTLE_LEGEND;
                case BattleType.Tower:
                    return BattleMode.BATTLE_TOWER;
                case BattleType.GuildBoss:
                    return BattleMode.BATTLE_BOSS;
                default:
                    return BattleMode.BATTLE_PVE;
            }
        }
	}
}
