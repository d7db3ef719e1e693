/*
 * Player state codes, given explicit values so that reordering the names keeps their numbers.
 */
namespace CYMEZO.Game
{	
	public enum GamerStatus
	{
		Normal = 0,
		Battle = 1,
		Dead = 2,
	}

}
