/*
 * Item categories with fixed values; None is 0 and so is the default.
 */
namespace CYMEZO.Game
{
	public enum ItemType
	{
		None = 0,
		Equip = 1,
		Reagent = 2,

		EquipFragment = 3,
		HeroFragment = 4,
		Scroll = 5,
		ScrollFragment = 6,

		Token = 7,
		Hero = 8,
		Hero00 = 9,
	}
}
