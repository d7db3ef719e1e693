/*
 * Marks an entry as belonging to a category identified by an integer ID.
 */
namespace CYMEZO.Game
{
	public interface ICategoryItem
	{
		int CategoryID { get; set; }
	}
}
