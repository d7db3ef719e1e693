/*
 * Scene identifiers 0 to 4, set explicitly so that reordering the names keeps their numbers.
 */
namespace CYMEZO.Scene
{
	public enum SceneType
	{
		PREPARE = 0,
		LOGIN = 1,
        FARM = 2,
		ARENA = 3,
		PRELOGIN = 4,
		
	}

}
