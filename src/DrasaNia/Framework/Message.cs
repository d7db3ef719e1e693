/*
 * A reply or push from the game server: Type is a GameLogType number, and the payload sits in typed
 * lists that the dispatchers read by index (msg.Int.Get(0), msg.Obj.Get(3).Deserialize<T>()).
 * Object slots hold protobuf bytes. The lists start empty, so a message without a slot reads default.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace DrasaNia.Framework
{
	[ProtoContract]
	public class Message
	{
		[ProtoMember(1)]
		public int Type;
		[ProtoMember(2)]
		public List<int> Int = new List<int>();
		[ProtoMember(3)]
		public List<string> Str = new List<string>();
		[ProtoMember(4)]
		public List<double> Dbl = new List<double>();
		[ProtoMember(5)]
		public List<DateTime> Dat = new List<DateTime>();
		[ProtoMember(6)]
		public List<bool> Bool = new List<bool>();
		[ProtoMember(7)]
		public List<byte[]> Obj = new List<byte[]>();
	}
}
