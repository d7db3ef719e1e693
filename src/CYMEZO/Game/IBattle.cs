/*
 * Battle data contract: an ID plus the value rewards and the hero and item drop lists it grants.
 */
using System.Collections.Generic;

namespace CYMEZO.Game
{
	public interface IBattle
	{		
        int BattleID { get; set; }

        List<GameValue> RewardList { get; set; }

        List<ItemDrop> HeroDropList { get; set; }

        List<ItemDrop> ItemDropList { get; set; }

	}

}
