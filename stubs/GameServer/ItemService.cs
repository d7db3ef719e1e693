/*
 * Game server stand-in, equipment and item area.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYMEZO.Game;
using DrasaNia.Config.Network;
using DrasaNia.Framework;

namespace GameServer
{
    public static class ItemService
    {
        public static void Register(GameServerHost host)
        {
        }
    }
}
