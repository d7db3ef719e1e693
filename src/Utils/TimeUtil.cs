/*
 * Date texts and checks against the server's clock: month/day and full date texts, whether a time
 * falls on the server's current day, and the server time at which the day renews (midnight of the
 * server's current day).
 */
using System;

namespace utils
{
    public class TimeUtil
    {
        public static string DateToMonthDay(DateTime time)
        {
            return time.Month + "/" + time.Day;
        }

        public static string DateToString(DateTime time)
        {
            return time.ToString("yyyy-MM-dd HH:mm");
        }

        public static DateTime ServerRenewTime()
        {
            return LocalCache.Server.ServerTime.Date;
        }

        public static bool IsToday(DateTime time)
        {
            return time.Date == ServerRenewTime();
        }
    }
}
