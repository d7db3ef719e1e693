/*
 * A random wait in seconds between min and max (the idle time before a hero model moves again).
 */
using System;

namespace utils
{
    public static class TimeRandomHelper
    {
        private static readonly Random random = new Random();

        public static float RandomTime(float min, float max)
        {
            return min + (float)random.NextDouble() * (max - min);
        }
    }
}
