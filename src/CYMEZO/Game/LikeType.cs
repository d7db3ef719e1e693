/*
 * Two like levels, Normal (1) and Supper (2); the default 0 names neither.
 */
namespace CYMEZO.Game
{	
	public enum LikeType
	{
		Normal = 1,
		Supper = 2,
	}

}
