/*
 * Which experience table GetLevelExp reads: the gamer's level table, a source's own curve, a skill's curve or the VIP table.
 */
namespace CYMEZO.Game
{
	public enum ExpType
	{
		Gamer = 0,
		Curve = 1,
		Skill = 2,
		VIP = 3,
	}
}
