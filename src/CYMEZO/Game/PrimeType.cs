/*
 * Primary hero attribute, with Unknown (0) as the default.
 */
namespace CYMEZO.Game
{
	public enum PrimeType
	{
        Unknown,
		Strength,
		Agility,
		Intelligence,
	}
}
