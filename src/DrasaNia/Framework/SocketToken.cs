/*
 * The server-side handle of a message user's connection; the client only carries the property.
 */
namespace DrasaNia.Framework
{
	public class SocketToken
	{
	}
}
