/*
 * Reasons a session ended, with explicit values so that Normal stays 6 whatever the order of the
 * names.
 */
namespace CYMEZO.Game
{
	public enum LogoutType
	{
		Unknown	= 0,
		Timeout = 1,
		Disconnect = 2,
		Kick = 3,
		Shutdown = 4,
		Ban = 5,
		Normal =6
	}
}
