/*
 * Which weeks apply: every week, single or double weeks, or the first or last week of a month.
 */
namespace CYMEZO.Game
{
	public enum WeekMode
	{
		Regular,
		SingleWeek,
		DoubleWeek,
		FirstWeekOfMonth,
		LastWeekOfMonth,
	}
}
