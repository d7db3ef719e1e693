/*
 * Game server stand-in, chat, blacklist and mail area.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYMEZO.Game;
using DrasaNia.Config.Network;
using DrasaNia.Framework;

namespace GameServer
{
    public static class ChatMailService
    {
        public static void Register(GameServerHost host)
        {
        }
    }
}
