/*
 * Tracked progress for one source: its list of progress objectives plus a pause flag.
 */
using System;
using System.Collections.Generic;


namespace CYMEZO.Game
{

	public interface IProgress  
	{
		int SourceID { get; set; }
        List<ProgressObjective> ObjectiveList { get; set; }

		bool IsPause { get; set; }
	}
}
