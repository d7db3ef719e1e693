/*
 * Contract for anything gated by a required level stored as an integer.
 */
namespace CYMEZO.Game
{
	public interface ICommonRequirement
	{
		int RequireLevel {get; set;}
	}
}
