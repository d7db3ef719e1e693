/*
 * Anti-addiction identity check state of a gamer (GamerExtraData).
 * The code names no member; values come from the data and the server as numbers.
 */
namespace CYMEZO.Game
{
	public enum AddicateValidationStatus
	{
	}
}
