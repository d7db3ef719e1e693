/*
 * Effect applied to a player with string parameters; it reports its outcome as a bool.
 */
using System.Collections.Generic;

namespace CYMEZO.Game
{
	public interface IGeneralEffect
	{
		bool ApplyEffect(Gamer gamer, List<string> methodValues);
	}

}
