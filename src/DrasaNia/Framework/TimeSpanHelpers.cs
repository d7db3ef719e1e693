/*
 * Countdown and clock texts for the screens: FormatHHDDSS gives "hh:mm:ss" (whole hours, so a
 * span of 26 hours reads "26:00:00"; a DateTime gives its time of day), FormatMMSS gives "mm:ss"
 * in whole minutes.
 */
using System;

namespace DrasaNia.Framework
{
    public static class TimeSpanHelpers
    {
        public static string FormatHHDDSS(this TimeSpan span)
        {
            return string.Format("{0:D2}:{1:D2}:{2:D2}", (int)span.TotalHours, span.Minutes, span.Seconds);
        }

        public static string FormatHHDDSS(this DateTime time)
        {
            return time.ToString("HH:mm:ss");
        }

        public static string FormatMMSS(this TimeSpan span)
        {
            return string.Format("{0:D2}:{1:D2}", (int)span.TotalMinutes, span.Seconds);
        }
    }
}
