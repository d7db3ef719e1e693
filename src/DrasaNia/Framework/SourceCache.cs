/*
 * The installed rows of one static data table, by SourceID, and the version they were loaded
 * with. InitializeSourceTable replaces the whole table and runs each row's Initialize step (an
 * ISource's after-load step, e.g. ordering its effects); GetSource answers null (default) for an
 * absent ID or a table never loaded; GetSourceList answers the table's own List<T> in load order.
 */
using System.Collections.Generic;

namespace DrasaNia.Framework
{
	public static class SourceCache<T>
	{
		private static Dictionary<int, T> _table = new Dictionary<int, T>();

		private static List<T> _list = new List<T>();

		public static int Version { get; private set; }

		public static void InitializeSourceTable(Dictionary<int, T> table, int version)
		{
			_table = table ?? new Dictionary<int, T>();
			foreach (T row in _table.Values)
			{
				ISource source = row as ISource;
				if (source != null)
				{
					source.Initialize();
				}
			}
			_list = new List<T>(_table.Values);
			Version = version;
		}

		public static T GetSource(int id)
		{
			T src;
			return _table.TryGetValue(id, out src) ? src : default(T);
		}

		public static List<T> GetSourceList()
		{
			return _list;
		}
	}
}
