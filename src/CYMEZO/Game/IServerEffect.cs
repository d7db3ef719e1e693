/*
 * Server-side activity effect applied for one player from string parameters, returning an int
 * result.
 */
using System.Collections.Generic;

namespace CYMEZO.Game
{
	public interface IServerEffect
	{

		int ApplyEffect(ServerData server, SpecialActivity activity, Gamer gamer, List<string> methodValues);

	}

}
