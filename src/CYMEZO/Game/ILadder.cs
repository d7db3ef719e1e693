/*
 * Ranking entry keyed by Guid, holding its current and previous rank and the long value that ranks
 * are compared on.
 */
using System;

namespace CYMEZO.Game
{

	public interface ILadder
	{
		Guid Key { get; set; }
		int Rank { get; set; }
		int PreviousRank { get; set; }  
		long CompareValue { get; set; }		
	}

}
