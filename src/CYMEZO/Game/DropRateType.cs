/*
 * Kind of a server drop rate entry (ServerData).
 * The code names no member; values come from the data and the server as numbers.
 */
namespace CYMEZO.Game
{
	public enum DropRateType
	{
	}
}
