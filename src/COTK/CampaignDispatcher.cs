/*
 * Handles campaign server messages by updating the player's cached campaign histories, the
 * campaign entry list and the current battle data, and then broadcasting campaign events through
 * ClientNotifier. Event arguments are added in a fixed order, and observers must read them back in
 * that same order.
 */
using System.Collections.Generic;
using UnityEngine;
using CYMEZO.Game;
using DrasaNia.Framework;

namespace COTK
{
    public static class CampaignDispatcher
    {
        public static void EnterCampaign(Message msg)
        {
            var history = SerializationHelper.Deserialize<CampaignHistory>(msg.Obj.Get(0));
            var battleInfo = SerializationHelper.Deserialize<BattleInfo>(msg.Obj.Get(1));
            var localGamer = LocalCache.Gamer;
            // The match condition given to Merge selects the cached entry whose CampaignID equals
            // the incoming history's.
            localGamer.CampaignHistoryList.Merge<CampaignHistory>(history, h => h.CampaignID == history.CampaignID);

            var e = new model.GameEvent();
            e.addArgs(history.CampaignID);
            // CampaignEnter fires before battleData is replaced, so its observers still see the
            // previous battle data. BattleLoaded is sent after the assignment.
            ClientNotifier.Instance().NotifyAll(NotifyType.CampaignEnter, e);
            Debug.LogError ("Enter Battle");
            LocalCache.battleData = COTK.Helpers.BattleInfoHelper.TransformTo(battleInfo);
            ClientNotifier.Instance().NotifyAll(NotifyType.BattleLoaded);
        }

        public static void AutoCampaign(Message msg)
        {
            var campaignID = msg.Int.Get(0);
            var times = msg.Int.Get(1);
            var battleList = SerializationHelper.Deserialize<List<BattleInfo> >(msg.Obj.Get(0));

            var localGamer = LocalCache.Gamer;
            // If the campaign has no cached history, only the player's daily auto-campaign count
            // changes. Example: DailyTimes 2, TotalTimes 10 and times 3 give 5 and 13.
            var history = localGamer.CampaignHistoryList.Find(ch => ch.CampaignID == campaignID);

            if (history != null)
            {
                history.DailyTimes += times;
                history.TotalTimes += times;
            }

            localGamer.DailyAutoCampaignTimes += times;

            // Arguments are the campaign ID, then the run count, then the battle list from Obj 0.
            var e = new model.GameEvent();
            e.addArgs(campaignID);
            e.addArgs(times);
            e.addArgs(battleList);

            ClientNotifier.Instance().NotifyAll(NotifyType.CampaignAuto, e);
        }

        public static void RenewCampaignHistory(Message msg)
        {
            var campaignHistory = SerializationHelper.Deserialize<CampaignHistory>(msg.Obj.Get(0));

            var localGamer = LocalCache.Gamer;
            // Removing and then adding replaces the entry even when none existed, and also clears
            // any duplicates. The renewed entry ends up last in the list.
            localGamer.CampaignHistoryList.RemoveAll(c => c.CampaignID == campaignHistory.CampaignID);
            localGamer.CampaignHistoryList.Add(campaignHistory);

            var e = new model.GameEvent();
            e.addArgs(campaignHistory);
            ClientNotifier.Instance().NotifyAll(NotifyType.CampaignRenewHistory, e);
        }

        public static void QueryCampaignEntryList(Message msg)
        {
            var entryList = SerializationHelper.Deserialize<List<CampaignEntry> >(msg.Obj.Get(0));

            var localGamer = LocalCache.Gamer;
            LocalCache.CampaignEntryList = entryList;

            ClientNotifier.Instance().NotifyAll(NotifyType.CampaignEntryListUpdate);
        }
    }
}
