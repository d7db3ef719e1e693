/*
 * SplitTrim splits on a separator and trims every piece (positions kept: "a$$b" gives three
 * pieces, an empty text none); ToDictionary reads
 * "k:v,k:v" pairs (item and pair separators given) into a typed dictionary; ToInt reads an int
 * (0 when the text is no number).
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace DrasaNia.Framework
{
	public static class StringHelper
	{
		public static string[] SplitTrim(this string data, string separator)
		{
			if (string.IsNullOrEmpty(data))
			{
				return new string[0];
			}
			return data.Split(new string[] { separator }, StringSplitOptions.None)
				.Select(u => u.Trim()).ToArray();
		}

		public static int ToInt(this string data)
		{
			int value;
			return int.TryParse(data, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
		}

		public static Dictionary<TK, TV> ToDictionary<TK, TV>(this string data, string itemSeparator, string pairSeparator)
		{
			Dictionary<TK, TV> table = new Dictionary<TK, TV>();
			foreach (string item in data.SplitTrim(itemSeparator).Where(u => u.Length > 0))
			{
				string[] pair = item.SplitTrim(pairSeparator);
				TK key = (TK)Convert.ChangeType(pair.GetString(0), typeof(TK), CultureInfo.InvariantCulture);
				TV value = (TV)Convert.ChangeType(pair.GetString(1, "0"), typeof(TV), CultureInfo.InvariantCulture);
				table[key] = value;
			}
			return table;
		}
	}
}
