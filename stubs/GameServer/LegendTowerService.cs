/*
 * Game server stand-in, legend and tower area.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYMEZO.Game;
using DrasaNia.Config.Network;
using DrasaNia.Framework;

namespace GameServer
{
    public static class LegendTowerService
    {
        public static void Register(GameServerHost host)
        {
        }
    }
}
