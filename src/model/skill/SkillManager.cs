/*
 * Skills being cast in the battle scene, advanced once a frame (EffetsUpdater) until each is over.
 */
using System;
using System.Collections.Generic;

namespace model.skill
{
    public class SkillManager
    {
        /// <summary>
        /// A running cast: called each frame, returns false when done.
        /// </summary>
        private readonly List<Func<bool>> casts = new List<Func<bool>>();
        private readonly List<Func<bool>> persistent = new List<Func<bool>>();

        public void addCast(Func<bool> cast, bool persistentCast)
        {
            casts.Add(cast);
            if (persistentCast)
                persistent.Add(cast);
        }

        public int count()
        {
            return casts.Count;
        }

        /// <summary>
        /// Drops the running casts; all clears the persistent ones too.
        /// </summary>
        public void clear(bool all)
        {
            if (all)
            {
                casts.Clear();
                persistent.Clear();
            }
            else
            {
                casts.RemoveAll(c => !persistent.Contains(c));
            }
        }

        public void update()
        {
            foreach (Func<bool> c in casts.ToArray())
            {
                if (!c())
                {
                    casts.Remove(c);
                    persistent.Remove(c);
                }
            }
        }
    }
}
