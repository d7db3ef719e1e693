/*
 * Rarity tiers in declared order, from Common (1) to Heirloom (7), with Unknown at 0.
 */
namespace CYMEZO.Game
{
	public enum Rarity
	{
		Unknown,
		Common,
		Uncommon, 
		Rare, 
		Epic, 
		Legendary, 
        Artifact, 
        Heirloom, 
	}
}
