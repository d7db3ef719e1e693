/*
 * Outcome of a battle; Win is 1, so a zero-initialized result is not a win.
 */
namespace CYMEZO.Game
{
	public enum BattleResultStatus
	{
		Win = 1,
	}
}
