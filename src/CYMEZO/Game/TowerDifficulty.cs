/*
 * Tower difficulty levels from Easy (1) to Hard (3), with Unknown (0) as the default.
 */
namespace CYMEZO.Game
{
	public enum TowerDifficulty
	{
        Unknown = 0,
        Easy = 1,
        Normal = 2,
		Hard = 3,
	}


}
