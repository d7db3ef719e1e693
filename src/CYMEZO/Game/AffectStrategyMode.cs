/*
 * How a skill takes effect (SkillSource.AffectStrategy).
 * The code names no member; values come from the data and the server as numbers.
 */
namespace CYMEZO.Game
{
	public enum AffectStrategyMode
	{
	}
}
