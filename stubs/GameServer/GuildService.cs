/*
 * Game server stand-in, guild and guild boss area.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYMEZO.Game;
using DrasaNia.Config.Network;
using DrasaNia.Framework;

namespace GameServer
{
    public static class GuildService
    {
        public static void Register(GameServerHost host)
        {
        }
    }
}
