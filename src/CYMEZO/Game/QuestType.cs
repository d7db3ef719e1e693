/*
 * Quest categories; both DefaultValue and the value 0 point to Unknown.
 */
using System.ComponentModel;

namespace CYMEZO.Game
{
	[DefaultValue(QuestType.Unknown)]
	public enum QuestType
	{
        Unknown,

		Main = 1,
		Daily = 2,

		Activity = 3,
	}
}
