/*
 * Guild state: Normal (0) or dissolved (1).
 */
namespace CYMEZO.Game
{	
	public enum GuildStatus
	{
		Normal = 0,
		Dissolve = 1,
	}

}
