/*
 * Reward definition: an ID plus lists of value amounts and item grants.
 */
using System.Collections.Generic;

namespace CYMEZO.Game
{
	public interface IReward
	{
		int RewardID {get ;set;}

		List<GameValue> RewardValueList {get ;set;}
		List<Item> RewardItemList {get ;set;}


	}
}
