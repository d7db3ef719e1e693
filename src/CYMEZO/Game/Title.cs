/*
 * Guild ranks with fixed values; Unknown (0) is the default.
 */
namespace CYMEZO.Game
{
	public enum Title
	{
		Unknown = 0,
		Leader = 0x01,   			//会长
		Governor = 0x02,  			//政务官
		Normal = 0x03,			//兵团长
	}
}
