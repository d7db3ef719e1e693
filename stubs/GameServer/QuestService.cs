/*
 * Game server stand-in, quest, sign-in and reward area.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYMEZO.Game;
using DrasaNia.Config.Network;
using DrasaNia.Framework;

namespace GameServer
{
    public static class QuestService
    {
        public static void Register(GameServerHost host)
        {
        }
    }
}
