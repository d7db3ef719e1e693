/*
 * Decides campaign access from the IsTimeLimit flag alone: a time-limited source is reported
 * inaccessible and any other source accessible.
 */
using System;
using model;
using COTK.Game;
using CYMEZO.Game;

namespace COTK.Helpers
{
    public class ActivityHelper
    {
        public ActivityHelper()
        {
        }
		
        public static bool IsAccessible(CampaignSource source)
        {
            if (source.IsTimeLimit)
            {
                DateTime time = LocalCache.Server.ServerTime;
                return false;
            }
            return true;
        }
    }
}
