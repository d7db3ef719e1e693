/*
 * Game server stand-in, activity, announcement and tutorial area.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYMEZO.Game;
using DrasaNia.Config.Network;
using DrasaNia.Framework;

namespace GameServer
{
    public static class ActivityService
    {
        public static void Register(GameServerHost host)
        {
        }
    }
}
