/*
 * Hero entry kinds: playable heroes plus material, exp, special and skill entries, with fixed
 * values 0 to 5.
 */
namespace CYMEZO.Game
{
	public enum HeroType
	{
		Hero = 0,
		Material = 1,
		Exp = 2,
		Special = 3,

        Skill = 4,
        PrimeTypeSkill = 5,
        Rookie = 6,
        Heroes = 7,
        Works = 8,
        Legend = 9,
	}

}
