/*
 * What a DeblockSource unlocks (DeblockSource.Type).
 * The code names no member; values come from the data and the server as numbers.
 */
namespace CYMEZO.Game
{
	public enum DeblockType
	{
	}
}
