/*
 * Quest prerequisites: one required quest ID and a list of quests that must be complete.
 */
using System.Collections.Generic;

namespace CYMEZO.Game
{
	public interface IQuestRequirement
	{
		int RequireQuestID {get; set;}
		List<int> RequireCompleteQuestList { get; set; }		
	} 
}
