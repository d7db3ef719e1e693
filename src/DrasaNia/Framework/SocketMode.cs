/*
 * Transport choice: Socket (0x01) or HTTP (0x02); the default 0 matches neither.
 */
namespace DrasaNia.Framework
{
	public enum SocketMode
	{ 
		Socket = 0x01,  
		HTTP = 0x02,
	}
}
