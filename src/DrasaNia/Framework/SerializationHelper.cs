/*
 * protobuf-net serialization of contracts, lists and plain values (Guid, int, ...), a deep copy
 * through the same bytes, and the separator-joined string form of source entities (ISourceEntity).
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ProtoBuf;

namespace DrasaNia.Framework
{
	/// <summary>
	/// Turns objects into protobuf bytes and back, and lists of source entities into one
	/// separator-joined string and back, where each piece goes through the entity's own Serialize
	/// or Deserialize. A null object serializes to an empty array, and null bytes are read as an
	/// empty stream.
	/// </summary>
	public static class SerializationHelper
	{
		public static byte[] Serialize<T>(T obj)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				if (obj != null)
				{
					Serializer.Serialize(stream, obj);
				}
				return stream.ToArray();
			}
		}

		public static T Deserialize<T>(this byte[] data)
		{
			using (MemoryStream stream = new MemoryStream(data ?? new byte[0]))
			{
				return Serializer.Deserialize<T>(stream);
			}
		}

		public static T DeepClone<T>(this T obj)
		{
			return Serializer.DeepClone(obj);
		}

		public static List<T> DeserializeEntity<T>(string data, string separator) where T : ISourceEntity, new()
		{
			List<T> list = new List<T>();
			if (string.IsNullOrEmpty(data))
			{
				return list;
			}
			// Each piece becomes one new entity. For example, with separator ";" the text
			// "0^6;1^2" gives two Periods.
			foreach (string part in data.SplitTrim(separator))
			{
				T entity = new T();
				entity.Deserialize(part);
				list.Add(entity);
			}
			return list;
		}

		public static string SerializeEntity<T>(List<T> list, string separator) where T : ISourceEntity
		{
			if (list == null)
			{
				return string.Empty;
			}
			// This is the inverse of DeserializeEntity when given the same separator. An empty
			// list also gives an empty string.
			return string.Join(separator, list.Select(e => e.Serialize()).ToArray());
		}
	}
}
