/*
 * Wiki entry state, Unknown, Grey or Normal, numbered 0 to 2.
 */
namespace CYMEZO.Game
{
	public enum WikiStatus
	{
        Unknown,
		Grey,
		Normal,
	}

}
