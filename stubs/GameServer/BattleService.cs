/*
 * Game server stand-in, battle and campaign area.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYMEZO.Game;
using DrasaNia.Config.Network;
using DrasaNia.Framework;

namespace GameServer
{
    public static class BattleService
    {
        public static void Register(GameServerHost host)
        {
        }
    }
}
