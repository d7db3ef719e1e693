/*
 * Permission codes; BanChat at 0x01 is the only one defined.
 */
namespace CYMEZO.Game
{
	public enum GamePermissionType
	{		
		BanChat = 0x01,  		
 		
	}

}
