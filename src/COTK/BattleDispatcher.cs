/*
 * Handles the battle-result message. The hero IDs in Obj 0 are passed with WikiStatus.Grey to
 * HeroHelper.RenewWiki along with the player's cached hero wiki list, and then BattleCommited is
 * broadcast.
 */
using System.Collections.Generic;
using UnityEngine;
using CYMEZO.Game;
using DrasaNia.Framework;

namespace COTK
{
    public static class BattleDispatcher
    {
        public static void BattleResult(Message msg)
        {
            var heroIDList = SerializationHelper.Deserialize<List<int> >(msg.Obj.Get(0));
            var localGamer = LocalCache.Gamer;
            CYMEZO.Game.HeroHelper.RenewWiki(localGamer.HeroWikiList, heroIDList, WikiStatus.Grey);

            ClientNotifier.Instance().NotifyAll(NotifyType.BattleCommited);
        }
    }
}
