/*
 * Level and experience state, with a read-only level cap, for anything that levels up.
 */
namespace CYMEZO.Game
{
	public interface IExpUser
	{
		int Level { get; set; }
		int Exp { get; set; }
		int MaxLevel { get; } 
	}

}
