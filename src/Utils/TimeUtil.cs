/*
 * Date texts and checks against the server's clock: month/day and full date texts, whether a time
 * falls on the server's current day, and the server time at which the day renews (midnight of the
 * server's current day). Sign-in days are keyed month * 100 + day, as the sign reward sources
 * are: the gamer's LastSignDay is the key of the day last signed, and the streak restarts at
 * day 1 of each month.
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

        public static int DayKey(DateTime time)
        {
            return time.Month * 100 + time.Day;
        }

        /// <summary>
        /// True while the gamer has not signed on the server's current day.
        /// </summary>
        public static bool checkNeedSign()
        {
            return LocalCache.Gamer.LastSignDay != DayKey(ServerRenewTime());
        }

        /// <summary>
        /// The streak key that the next sign earns: day, unless it belongs to an earlier month, when
        /// the streak starts again on day 1 of the current month.
        /// </summary>
        public static int getNextSignDay(int day)
        {
            int month = ServerRenewTime().Month;
            if (day / 100 != month)
            {
                return month * 100 + 1;
            }
            return day;
        }

        public static bool IsToday(DateTime time)
        {
            return time.Date == ServerRenewTime();
        }
    }
}
