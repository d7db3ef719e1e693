/*
 * Kinds of announcement; Text (0) is a plain text announcement.
 */
namespace CYMEZO.Game
{
	public enum AnnouncementType
	{
		Text = 0,
	}
}
