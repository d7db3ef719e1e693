/*
 * Kind of draw of a gacha (GachaSource.GachaType).
 * The code names no member; values come from the data and the server as numbers.
 */
namespace CYMEZO.Game
{
	public enum GachaType
	{
	}
}
