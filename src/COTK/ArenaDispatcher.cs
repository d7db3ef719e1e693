/*
 * Handles arena server messages. Each method reads values from the Message by position in its Int,
 * Dat and Obj lists, deserializes the object payloads, writes the results into LocalCache.Gamer or
 * LocalCache, and then broadcasts one or more NotifyType events through ClientNotifier. The cache
 * is always written before the notifications go out, so observers read the updated state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CYMEZO.Game;
using DrasaNia.Framework;

namespace COTK
{
    public static class ArenaDispatcher
    {
        /// <summary>
        /// Positions are fixed by the message: Int 0 to 4 hold rank, wins, losses and the daily
        /// challenge and buy counts. Dat 0 is the next-challenge cooldown and Dat 1 the last
        /// challenge time. Obj 0 and Obj 1 hold the opponent and history lists. Every value
        /// replaces the cached one outright.
        /// </summary>
        public static void QueryArena(Message msg)
        {
            var rank = msg.Int.Get(0);
            var winTimes = msg.Int.Get(1);
            var loseTimes = msg.Int.Get(2);
            var dailyChallengeTime = msg.Int.Get(3);
            var dailyBuyTime = msg.Int.Get(4);
            var cooldown = msg.Dat.Get(0);

            var opponents = SerializationHelper.Deserialize<List<ArenaGamerDisplay> >(msg.Obj.Get(0));
            var historyList = SerializationHelper.Deserialize<List<ArenaChallengeHistory> >(msg.Obj.Get(1));
            var lastChallengeTime = msg.Dat.Get(1);
            
            var localGamer = LocalCache.Gamer;
            localGamer.ArenaRank = rank;
            localGamer.ArenaWin = winTimes;
            localGamer.ArenaLose = loseTimes;
            localGamer.ArenaDailyChallengeTime = dailyChallengeTime;
            localGamer.ArenaDailyBuyTime = dailyBuyTime;
            localGamer.ArenaNextChallengeTime = cooldown;
            localGamer.ArenaOpponentList = opponents;
            localGamer.ArenaChallengeHistoryList = historyList;
            localGamer.LastChallengeTime = lastChallengeTime;

            ClientNotifier.Instance().NotifyAll (NotifyType.ArenaRefresh);
        }

        public static void QueryArenaRank (Message msg)
        {
            var rankList = SerializationHelper.Deserialize<List<ArenaGamerDisplay>> (msg.Obj.Get (0));
            // Obj 1 is optional. When it is present and the player's own entry is not already in
            // the ranking, it is appended at the end so the ranking list includes the player's
            // row.
            var gamerRank = msg.Obj.Get (1) != null ? SerializationHelper.Deserialize<ArenaGamerDisplay> (msg.Obj.Get (1)) : null;
            if (gamerRank != null && !rankList.Has (r => r.GamerID == gamerRank.GamerID))
            {
                rankList.Add (gamerRank);
            }
            LocalCache.ArenaRankList = rankList;
            // Stamps the refresh time for the arenaRank key before notifying.
            model.GameManager.getInstance ().getConfig ().refreshTimeConfig.MarkRefreshTime ("arenaRank");
            ClientNotifier.Instance ().NotifyAll (NotifyType.ArenaRankUpdate);
        }

        public static void StartArena(Message msg)
        {
            ClientNotifier.Instance ().NotifyAll (NotifyType.ArenaNew);
        }

        public static void RefreshOpponentList(Message msg)
        {
            var opponents = SerializationHelper.Deserialize<List<ArenaGamerDisplay> >(msg.Obj.Get(0));
            var localGamer = LocalCache.Gamer;
            localGamer.ArenaOpponentList = opponents;

            ClientNotifier.Instance().NotifyAll(NotifyType.ArenaRefresh);
        }

        public static void Challenge(Message msg)
        {
            var battleInfo = SerializationHelper.Deserialize<BattleInfo> (msg.Obj.Get (0));

            var localGamer = LocalCache.Gamer;
            // Battle data is set and BattleLoaded is sent before ArenaChallenge, so arena
            // observers find the battle ready.
            LocalCache.battleData = COTK.Helpers.BattleInfoHelper.TransformTo(battleInfo);

            ClientNotifier.Instance().NotifyAll(NotifyType.BattleLoaded);
            ClientNotifier.Instance().NotifyAll(NotifyType.ArenaChallenge);
        }

        public static void FinishChallenge(Message msg)
        {
            var rank = msg.Int.Get(0);
            var nextChallengeTime = msg.Dat.Get(0);
            var history = SerializationHelper.Deserialize<ArenaChallengeHistory> (msg.Obj.Get (0));
            var opponents = SerializationHelper.Deserialize<List<ArenaGamerDisplay> >(msg.Obj.Get(1));

            var localGamer = LocalCache.Gamer;
            localGamer.ArenaRank = rank;

            // The local win and loss totals grow by one per finished challenge instead of being
            // replaced from the message.
            if (history.HasWin)
            {
                localGamer.ArenaWin++;
            }
            else
            {
                localGamer.ArenaLose++;
            }

            localGamer.ArenaNextChallengeTime = nextChallengeTime;

            // The new history entry is recorded with MaxArenaHistoryRecordNumber passed as the
            // length limit.
            localGamer.ArenaChallengeHistoryList.Record<ArenaChallengeHistory>(history, GlobalVar.MaxArenaHistoryRecordNumber);

            // An empty opponent list leaves the current opponents in place.
            if (opponents.Count > 0)
            {
                localGamer.ArenaOpponentList = opponents;
            }

            // The finished challenge's history is the event's first argument. ArenaRefresh
            // follows, so general arena screens redraw after the result handlers have run.
            var e = new model.GameEvent ();
            e.addArgs (history);
            ClientNotifier.Instance().NotifyAll(NotifyType.ArenaFinishChallenge, e);

            ClientNotifier.Instance().NotifyAll(NotifyType.ArenaRefresh);
        }

        public static void BeChallenged (Message msg)
        {
            var rank = msg.Int.Get (0);
            var history = SerializationHelper.Deserialize<ArenaChallengeHistory> (msg.Obj.Get (0));
            var localGamer = LocalCache.Gamer;
            // Records the defense in the same history list with the same limit, and passes it as
            // the event argument.
            localGamer.ArenaChallengeHistoryList.Record<ArenaChallengeHistory>(history, GlobalVar.MaxArenaHistoryRecordNumber);

            var e = new model.GameEvent ();
            e.addArgs (history);
            ClientNotifier.Instance().NotifyAll(NotifyType.ArenaBeChallenged, e);
        }

        public static void CleanCooldown(Message msg)
        {
            var localGamer = LocalCache.Gamer;
            // DateTime.MinValue is earlier than any real time, so a comparison against the current
            // time treats the cooldown as over.
            localGamer.ArenaNextChallengeTime = DateTime.MinValue;
            ClientNotifier.Instance().NotifyAll(NotifyType.ArenaCleanCooldown);
        }

        public static void FinishArena(Message msg)
        {
            ClientNotifier.Instance().NotifyAll(NotifyType.ArenaFinish);
        }
    }
}
