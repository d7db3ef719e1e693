/*
 * Game server stand-in, shop, charge and VIP area.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYMEZO.Game;
using DrasaNia.Config.Network;
using DrasaNia.Framework;

namespace GameServer
{
    public static class ShopService
    {
        public static void Register(GameServerHost host)
        {
        }
    }
}
