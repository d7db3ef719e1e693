/*
 * Mail kinds: Normal (0) or carrying an attachment (1).
 */
namespace CYMEZO.Game
{
	public enum MailType
	{
		Normal = 0,
		Attachment = 1,
	}

}
