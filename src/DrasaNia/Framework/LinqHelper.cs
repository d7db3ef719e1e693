/*
 * Reads of split cells: the element at an index converted to a number, text or flag, or the
 * default when the index is past the end or the text does not convert; and a comma list of ints
 * (empty pieces skipped).
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace DrasaNia.Framework
{
	public static class LinqHelper
	{
		public static string GetString(this string[] array, int index, string defaultValue = null)
		{
			if (array == null || index < 0 || index >= array.Length)
			{
				return defaultValue;
			}
			return array[index];
		}

		public static int GetInt(this string[] array, int index, int defaultValue = 0)
		{
			int value;
			return int.TryParse(array.GetString(index), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
		}

		public static double GetDouble(this string[] array, int index, double defaultValue = 0d)
		{
			double value;
			return double.TryParse(array.GetString(index), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
		}

		public static float GetFloat(this string[] array, int index, float defaultValue = 0f)
		{
			float value;
			return float.TryParse(array.GetString(index), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
		}

		public static bool GetBool(this string[] array, int index, bool defaultValue = false)
		{
			string text = array.GetString(index);
			bool value;
			if (bool.TryParse(text, out value))
			{
				return value;
			}
			int number;
			return int.TryParse(text, out number) ? number != 0 : defaultValue;
		}

		public static List<int> GetListInt(string data)
		{
			if (string.IsNullOrEmpty(data))
			{
				return new List<int>();
			}
			return data.SplitTrim(",").Where(u => u.Length > 0).Select(u => int.Parse(u, CultureInfo.InvariantCulture)).ToList();
		}
	}
}
