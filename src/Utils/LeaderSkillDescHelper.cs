/*
 * Splits leader-skill text stored as a long part, a pipe, then a short part.
 */
using System;
using UnityEngine;

namespace utils
{
	public class LeaderSkillDescHelper
	{
		public LeaderSkillDescHelper()
		{
			
		}

		/// <summary>
		/// Returns the text after the first '|', or an empty string when there is none; getLongDesc
		/// returns the text before it.
		/// </summary>
		public static string getSimpleDesc(string longDesc) {
			if(longDesc.Split('|').Length < 2) {
				return string.Empty;
			}
			return longDesc.Split('|')[1];
		}

		public static string getLongDesc(string longDesc) {
			return longDesc.Split('|')[0];
		}
	}
}
