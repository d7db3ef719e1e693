/*
 * Item storage places; values start at 1, so the default 0 matches no container.
 */
namespace CYMEZO.Game
{
	public enum ItemContainerType
	{
		Bag = 1,
		Bank = 2,
	}
}
