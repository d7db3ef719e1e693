/*
 * Game server stand-in, hero area.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYMEZO.Game;
using DrasaNia.Config.Network;
using DrasaNia.Framework;

namespace GameServer
{
    public static class HeroService
    {
        public static void Register(GameServerHost host)
        {
        }
    }
}
