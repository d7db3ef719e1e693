/*
 * Message endpoint identified by a Guid and tied to a socket token.
 */
using System;
 
namespace DrasaNia.Framework
{
	public interface IMessageUser
	{
		Guid UniqueID { get; set; }

		SocketToken SocketToken { get; set; }
	}

}
