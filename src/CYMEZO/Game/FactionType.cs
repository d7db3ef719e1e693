/*
 * Country of a hero (HeroSource.FactionType); the lower-case name picks the faction sprite, the number orders heroes by country; 0 is none.
 */
namespace CYMEZO.Game
{
	public enum FactionType
	{
		Shu = 1,
		Wei = 2,
		Wu = 3,
		Qun = 4,
		Han = 5,
	}
}
