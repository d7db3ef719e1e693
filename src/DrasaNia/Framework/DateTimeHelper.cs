/*
 * Time windows: IsBetween with two instants, or with two minute counts from the day's midnight
 * (start inclusive, end exclusive); IsToday compares calendar days after shifting both times back
 * by the given hours (a day that starts at that hour).
 */
using System;

namespace DrasaNia.Framework
{
	public static class DateTimeHelper
	{
		public static bool IsBetween(DateTime time, DateTime begin, DateTime end)
		{
			return time >= begin && time < end;
		}

		public static bool IsBetween(DateTime time, int beginMinute, int endMinute)
		{
			DateTime day = time.Date;
			return IsBetween(time, day.AddMinutes(beginMinute), day.AddMinutes(endMinute));
		}

		public static bool IsToday(DateTime time, int startHour)
		{
			return time.AddHours(-startHour).Date == DateTime.Now.AddHours(-startHour).Date;
		}
	}
}
