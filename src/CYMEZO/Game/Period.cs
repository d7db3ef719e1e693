/*
 * A weekday on which a campaign or activity runs, limited to some weeks by WeekMode: every week,
 * odd or even weeks of the year, or the first or last seven days of a month. Text form
 * "Mode^Day" with Day 0 for Sunday to 6 for Saturday, e.g. "0^6" for every Saturday.
 * PeriodHelper.AllowDate tells whether a date falls on one of a list of periods.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using DrasaNia.Framework;
using ProtoBuf;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class Period : ISourceEntity
    {
        [ProtoMember(1)]
        public WeekMode Mode { get; set; }

        [ProtoMember(2)]
        public DayOfWeek Day { get; set; }

        public bool Allow(DateTime date)
        {
            if (date.DayOfWeek != Day)
            {
                return false;
            }
            int week = CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(date, CalendarWeekRule.FirstDay, DayOfWeek.Monday);
            switch (Mode)
            {
                case WeekMode.SingleWeek:
                    return week % 2 == 1;
                case WeekMode.DoubleWeek:
                    return week % 2 == 0;
                case WeekMode.FirstWeekOfMonth:
                    return date.Day <= 7;
                case WeekMode.LastWeekOfMonth:
                    return date.AddDays(7).Month != date.Month;
                default:
                    return true;
            }
        }

        public string Serialize()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append((int)Mode).Append("^");
            builder.Append((int)Day);
            return builder.ToString();
        }

        public void Deserialize(string data)
        {
            string[] paramArray = StringHelper.SplitTrim(data, "^");
            Mode = (WeekMode)paramArray.GetInt(0, 0);
            Day = (DayOfWeek)paramArray.GetInt(1, 0);
        }
    }

    public static class PeriodHelper
    {
        public static bool AllowDate(List<Period> periodList, DateTime date)
        {
            return periodList.Exists(p => p.Allow(date));
        }
    }
}
