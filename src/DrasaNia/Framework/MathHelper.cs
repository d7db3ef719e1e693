/*
 * Integer helpers: DivideLess is the whole number of times the divisor fits (7 by 3 gives 2).
 */
using System;

namespace DrasaNia.Framework
{
	public static class MathHelper
	{
		public static int DivideLess(int value, double divisor)
		{
			return (int)Math.Floor(value / divisor);
		}
	}
}
