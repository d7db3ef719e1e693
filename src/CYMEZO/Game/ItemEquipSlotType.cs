/*
 * Equipment slots from Weapon (0x01) through Trinket (0x06), with None (0) as the default.
 */
namespace CYMEZO.Game
{
	public enum ItemEquipSlotType
	{
		None = 0x00,
		Weapon = 0x01,

		Head = 0x02,
		Chest = 0x03,
		Foot = 0x04,
		Hand = 0x05,
		Trinket = 0x06, 
	}
}
