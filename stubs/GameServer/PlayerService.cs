/*
 * Game server stand-in, village resources and player area (energy, money, hero slots, name, guild leave).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYMEZO.Game;
using DrasaNia.Config.Network;
using DrasaNia.Framework;

namespace GameServer
{
    public static class PlayerService
    {
        public static void Register(GameServerHost host)
        {
        }
    }
}
