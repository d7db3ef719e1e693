/*
 * The server's proof of a signed-in gamer. The client receives it with the gamer's data, sends it
 * back first in every authenticated request, and renews RandomID (the reconnect key).
 */
using ProtoBuf;

namespace DrasaNia.Framework
{
	[ProtoContract]
	public class Passport
	{
		[ProtoMember(1)]
		public string RandomID { get; set; }
	}
}
