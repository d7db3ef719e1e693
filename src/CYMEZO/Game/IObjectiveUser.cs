/*
 * Links a source ID to its list of objectives.
 */
using System.Collections.Generic;

namespace CYMEZO.Game
{
	public interface IObjectiveUser
	{
		int SourceID { get; set; }
		List<Objective> ObjectiveList { get; set; }
	}
}
