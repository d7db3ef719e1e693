using System;
using System.Collections.Generic;

namespace model
{
    /// <summary>
    /// Remembers when a cached server query (shop, arena rank ...) was last answered; it needs a new
    /// query once the server's day has changed since then.
    /// </summary>
    public class RefreshTimeConfig
    {
        private Dictionary<string, DateTime> marks = new Dictionary<string, DateTime>();

        public void MarkRefreshTime(string key)
        {
            marks[key] = LocalCache.Server.ServerTime;
        }

        public bool NeedRefresh(string key)
        {
            DateTime mark;
            return !marks.TryGetValue(key, out mark) || mark.Date < LocalCache.Server.ServerTime.Date;
        }

        /// <summary>
        /// Drops every mark. It is called when the gamer's record comes anew (GamerInfoQuery), which
        /// holds none of the answers marked before, so each cached query is asked again.
        /// </summary>
        public void Update()
        {
            marks.Clear();
        }
    }
}
