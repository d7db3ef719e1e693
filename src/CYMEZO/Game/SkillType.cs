/*
 * Skill kinds Normal, Passive and Leader, numbered 0 to 2.
 */
namespace CYMEZO.Game
{
	public enum SkillType
	{
		Normal,
		Passive,
		Leader
	}
}
