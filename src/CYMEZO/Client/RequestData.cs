/*
 * One request to the game server: Type is a ServiceID number, VarTable the arguments as text (the
 * gamer ID first on authenticated requests) and ObjectTable protobuf payloads (the passport first).
 */
using System.Collections.Generic;
using ProtoBuf;

namespace CYMEZO.Client
{
	[ProtoContract]
	public class RequestData
	{
		[ProtoMember(1)]
		public int Type;
		[ProtoMember(2)]
		public List<string> VarTable = new List<string>();
		[ProtoMember(3)]
		public List<byte[]> ObjectTable = new List<byte[]>();
	}
}
