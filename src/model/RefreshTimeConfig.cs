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
        /// Drops the marks of earlier server days (called when the server clock is learnt anew).
        /// </summary>
        public void Update()
        {
            DateTime today = LocalCache.Server.ServerTime.Date;
            List<string> keys = new List<string>(marks.Keys);
            foreach (string key in keys)
            {
                if (marks[key].Date < today)
                    marks.Remove(key);
            }
        }
    }
}
