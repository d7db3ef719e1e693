/*
 * Relays guild boss messages to the interface. The query handlers deserialize display lists from
 * object slots and broadcast them without caching. StartGuildBoss, Cheer and EnterBattle also
 * write the server's daily start count or cheer flag into LocalCache.Gamer.GuildData. EnterBattle
 * additionally stores converted battle data in LocalCache before announcing the battle.
 */
using System;
using System.Collections.Generic;
using CYMEZO.Game;
using DrasaNia.Framework;
using model;
using COTK.Helpers;

namespace COTK
{
    public static class GuildBossDispatcher
    {
        /// <summary>
        /// Event arguments are the boss list first and the rank list second.
        /// </summary>
        public static void QueryBossList(Message msg)
        {
            List<GuildBossDisplay> bossList = msg.Obj.Get(0).Deserialize<List<GuildBossDisplay>>();
            List<int> rankList = msg.Obj.Get(1).Deserialize<List<int>>();
            GameEvent evt = new GameEvent();
            evt.addArgs(bossList);
            evt.addArgs(rankList);
            ClientNotifier.Instance().NotifyAll(NotifyType.GuildBossQuery, evt);
        }

        public static void QueryBossRewardList(Message msg)
        {
            List<GuildBossDisplay> bossRewardList = msg.Obj.Get(0).Deserialize<List<GuildBossDisplay>>();
            GameEvent evt = new GameEvent();
            evt.addArgs(bossRewardList);
            ClientNotifier.Instance().NotifyAll(NotifyType.GuildBossQueryRewardList, evt);
        }

        public static void QueryBossAssistList(Message msg)
        {
            List<GuildBossDisplay> bossAssistList = msg.Obj.Get(0).Deserialize<List<GuildBossDisplay>>();
            GameEvent evt = new GameEvent();
            evt.addArgs(bossAssistList);
            ClientNotifier.Instance().NotifyAll(NotifyType.GuildBossQueryAssistList, evt);
        }

        /// <summary>
        /// The challenger ranking is forwarded as deserialized, in the server's order.
        /// </summary>
        public static void QueryDamageRankList(Message msg)
        {
            List<GuildBossChallengerDisplay> rankList = msg.Obj.Get(0).Deserialize<List<GuildBossChallengerDisplay>>();
            GameEvent evt = new GameEvent();
            evt.addArgs(rankList);
            ClientNotifier.Instance().NotifyAll(NotifyType.GuildBossQueryDamageList, evt);
        }

        /// <summary>
        /// Stores the server's daily start count before announcing the started boss, so listeners
        /// see the updated count.
        /// </summary>
        public static void StartGuildBoss(Message msg)
        {
            GuildBossDisplay guildBoss = msg.Obj.Get(0).Deserialize<GuildBossDisplay>();
            int dailyStartBossTimes = msg.Int.Get(0);
            LocalGamer gamer = LocalCache.Gamer;
            gamer.GuildData.DailyStartBossTimes = dailyStartBossTimes;
            GameEvent evt = new GameEvent();
            evt.addArgs(guildBoss);
            ClientNotifier.Instance().NotifyAll(NotifyType.GuildBossStart, evt);
        }

        /// <summary>
        /// Only the cheer flag from the first bool slot is stored; the notification carries no
        /// arguments.
        /// </summary>
        public static void Cheer(Message msg)
        {
            bool disableCheer = msg.Bool.Get(0);
            LocalGamer gamer = LocalCache.Gamer;
            gamer.GuildData.DisableCheer = disableCheer;
            GameEvent evt = new GameEvent();
            ClientNotifier.Instance().NotifyAll(NotifyType.GuildBossCheer, evt);
        }

        /// <summary>
        /// The owner ID is deserialized from an object slot rather than read from the string slots,
        /// and is passed on unchanged.
        /// </summary>
        public static void CleanCooldown(Message msg)
        {
            Guid ownerID = msg.Obj.Get(0).Deserialize<Guid>();
            GameEvent evt = new GameEvent();
            evt.addArgs(ownerID);
            ClientNotifier.Instance().NotifyAll(NotifyType.GuildBossCleanCooldown, evt);
        }

        /// <summary>
        /// Reward items and the Guid ranking are passed to listeners in that order; nothing here
        /// adds the items to the cached inventory.
        /// </summary>
        public static void GetBossReward(Message msg)
        {
            List<Item> itemList = msg.Obj.Get(0).Deserialize<List<Item>>();

            List<Guid> rankList = msg.Obj.Get(1).Deserialize<List<Guid>>();

           
            GameEvent evt = new GameEvent();
            evt.addArgs(itemList);
            evt.addArgs(rankList);
            ClientNotifier.Instance().NotifyAll(NotifyType.GetBossReward, evt);
        }

        public static void EnterBattle(Message msg)
        {
            BattleInfo battleInfo = msg.Obj.Get(0).Deserialize<BattleInfo>();
            bool disableCheer = msg.Bool.Get(0);
            LocalGamer gamer = LocalCache.Gamer;
            gamer.GuildData.DisableCheer = disableCheer;
            // The result of TransformTo is written to LocalCache.battleData before the
            // notification, so whatever handles EnterGuildBossBattle can already read it.
            LocalCache.battleData = battleInfo.TransformTo();

            GameEvent evt = new GameEvent();
            ClientNotifier.Instance().NotifyAll(NotifyType.EnterGuildBossBattle, evt);
        }


    }
}
