/*
 * How a shop entry is shown: Always (0), per Server (1) or GamerRandom (2).
 */
namespace CYMEZO.Game
{
	public enum ShopDisplayType
	{
		Always = 0,		
		Server = 1,
		GamerRandom = 2,
	}
}
