/*
 * Life cycle of a special activity: Open until its start time, Ongoing until its end time, then Closed.
 */
namespace CYMEZO.Game
{
	public enum ActivityStatus
	{
		Open = 0,
		Ongoing = 1,
		Closed = 2,
	}
}
