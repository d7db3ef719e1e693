/*
 * Kinds of battle a BattleInfo belongs to.
 */
namespace CYMEZO.Game
{
	public enum BattleType
	{
		Campaign = 0,
		Arena = 1,
		Legend = 2,
		GuildBoss = 3,
		Tower = 4,
	}
}
