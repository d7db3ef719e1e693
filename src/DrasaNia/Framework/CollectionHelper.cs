/*
 * List and dictionary extensions: reads by index that answer default past the end (message
 * tables), Has (any match), Merge (replace the matching element or add), Record (append, keeping
 * at most max, oldest dropped first), dictionary Get with a default, Add to a list-valued
 * dictionary, and Add of a source row keyed by its SourceID.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DrasaNia.Framework
{
	public static class CollectionHelper
	{
		public static T Get<T>(this IList<T> list, int index)
		{
			if (list == null || index < 0 || index >= list.Count)
			{
				return default(T);
			}
			return list[index];
		}

		public static Guid GetGuid(this IList<string> list, int index)
		{
			string value = list.Get(index);
			Guid guid;
			return Guid.TryParse(value, out guid) ? guid : Guid.Empty;
		}

		public static TV Get<TK, TV>(this IDictionary<TK, TV> table, TK key, TV defaultValue = default(TV))
		{
			TV value;
			if (table != null && key != null && table.TryGetValue(key, out value))
			{
				return value;
			}
			return defaultValue;
		}

		public static void Add<TK, TV>(this Dictionary<TK, List<TV>> table, TK key, TV value)
		{
			List<TV> list;
			if (!table.TryGetValue(key, out list))
			{
				list = new List<TV>();
				table[key] = list;
			}
			list.Add(value);
		}

		public static void Add<T>(this Dictionary<int, T> table, T source) where T : ISource
		{
			table.Add(source.SourceID, source);
		}

		public static bool Has<T>(this IEnumerable<T> list, Func<T, bool> predicate)
		{
			return list != null && list.Any(predicate);
		}

		public static void Merge<T>(this List<T> list, T item, Func<T, bool> match)
		{
			int index = list.FindIndex(u => match(u));
			if (index >= 0)
			{
				list[index] = item;
			}
			else
			{
				list.Add(item);
			}
		}

		public static void Record<T>(this List<T> list, T item, int max)
		{
			list.Add(item);
			while (list.Count > max && list.Count > 0)
			{
				list.RemoveAt(0);
			}
		}
	}
}
