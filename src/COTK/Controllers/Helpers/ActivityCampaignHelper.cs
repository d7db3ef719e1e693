/*
 * Decides, for one campaign, whether the player can enter it now and how long its current window
 * has left. It uses the cached server time, the campaign's period dates, its daily StartTime and
 * Duration in minutes, and the player's level. Both methods run the same checks in the same order
 * and differ only in the result: a countdown string or a flag.
 */
using System;
using model;
using COTK.Game;
using CYMEZO.Game;
using DrasaNia.Framework;

namespace COTK.Controllers.Helpers
{
    public static class ActivityCampaignHelper
    {
        public static string getActiveCampaignTimeDelta(int campaignID)
        {
            // 对比服务器的时间，判断是否为限时活动，距离结束还有多少时间
            CampaignSource cs = SourceCache<CampaignSource>.GetSource(campaignID);
            DateTime serverToday = DateTime.Today;
            TimeSpan timeSpan = LocalCache.Server.ServerTime - serverToday;
            // Anchors the window to the server's day: local midnight plus the whole days between
            // it and server time. Server time 30 hours past local midnight gives floor(1.25) = 1,
            // so tomorrow's midnight; 6 hours before it gives floor(-0.25) = -1.
            DateTime serverTodayWithDays = serverToday.AddDays(Math.Floor(timeSpan.TotalDays));
            // An empty period list allows every date.
            if (cs.PeriodList.Count == 0 ||
                    PeriodHelper.AllowDate(cs.PeriodList, LocalCache.Server.ServerTime.Date))
            {
                // StartTime 720 with Duration 60 gives a window from 12:00 to 13:00 of that day.
                DateTime beginTime = serverTodayWithDays.AddMinutes(cs.StartTime);
                DateTime endTime = serverTodayWithDays.AddMinutes(cs.StartTime + cs.Duration);
                if (LocalCache.Gamer.Level >= cs.RequireLevel )
                {
                    if (cs.IsAllDay)
                    {
                        return "-";
                    }
                    else if (DateTimeHelper.IsBetween(LocalCache.Server.ServerTime, beginTime, endTime))
                    {
                        // Counts to the window's end: 12:40 server time in a 12:00 to 13:00 window
                        // leaves 20 minutes.
                        TimeSpan ts = endTime - LocalCache.Server.ServerTime;
                        return TimeSpanHelpers.FormatHHDDSS(ts);
                    }
                }
            }

            return "-";
        }
        
        public static bool IsAccessible(int campaignID)
        {
            CampaignSource cs = SourceCache<CampaignSource>.GetSource(campaignID);
            DateTime serverToday = DateTime.Today;
            TimeSpan timeSpan = LocalCache.Server.ServerTime - serverToday;
            DateTime serverTodayWithDays = serverToday.AddDays(Math.Floor(timeSpan.TotalDays));
            if (cs.PeriodList.Count == 0 ||
                    PeriodHelper.AllowDate(cs.PeriodList, LocalCache.Server.ServerTime.Date))
            {
                DateTime beginTime = serverTodayWithDays.AddMinutes(cs.StartTime);
                DateTime endTime = serverTodayWithDays.AddMinutes(cs.StartTime + cs.Duration);
                if (LocalCache.Gamer.Level >= cs.RequireLevel)
                {
                    if (cs.IsAllDay)
                    {
                        return true;
                    }
                    else
                    {
                        return DateTimeHelper.IsBetween(LocalCache.Server.ServerTime, beginTime, endTime);
                    }
                }
            }

            return false;
        }
    }
}
