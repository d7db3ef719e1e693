/*
 * Caches ranking lists sent by the server. Each handler deserializes a list from Obj slot 0,
 * stores it in its own LocalCache field, records a refresh time in refreshTimeConfig and notifies
 * the matching ladder screen. Charge and consume rankings reuse the LevelLadder entry type, and
 * only strength has its own StrengthLadder type.
 */
using model;
using System.Collections.Generic;
using CYMEZO.Game;
using DrasaNia.Framework;

namespace COTK
{
    public static class LadderDispatcher
    {
        public static void QueryLadder_Level(Message msg)
        {
            List<LevelLadder> ladderList = SerializationHelper.Deserialize<List<LevelLadder>>(msg.Obj.Get<byte[]>(0));

            LocalCache.LevelLadderList = ladderList;
            // Each ladder records its refresh time under its own key ("LevelRank", "StrengthRank",
            // "ChargeRank", "ConsumeRank"), so the four are tracked separately.
            GameManager.getInstance().getConfig().refreshTimeConfig.MarkRefreshTime("LevelRank");
            ClientNotifier.Instance().NotifyAll(NotifyType.LadderUpdate_Level);
        }

        public static void QueryLadder_Strength(Message msg)
        {
            List<StrengthLadder> ladderList = SerializationHelper.Deserialize<List<StrengthLadder>>(msg.Obj.Get<byte[]>(0));

            LocalCache.StrengthLadderList = ladderList;
            GameManager.getInstance().getConfig().refreshTimeConfig.MarkRefreshTime("StrengthRank");
            ClientNotifier.Instance().NotifyAll(NotifyType.LadderUpdate_Strength);
        }

        public static void QueryLadder_Charge(Message msg)
        {
            List<LevelLadder> ladderList = SerializationHelper.Deserialize<List<LevelLadder>>(msg.Obj.Get<byte[]>(0));

            LocalCache.ChargeLadderList = ladderList;
            GameManager.getInstance().getConfig().refreshTimeConfig.MarkRefreshTime("ChargeRank");
            ClientNotifier.Instance().NotifyAll(NotifyType.LadderUpdate_Charge);
        }

        public static void QueryLadder_Consume(Message msg)
        {
            List<LevelLadder> ladderList = SerializationHelper.Deserialize<List<LevelLadder>>(msg.Obj.Get<byte[]>(0));

            LocalCache.ConsumeLadderList = ladderList;
            GameManager.getInstance().getConfig().refreshTimeConfig.MarkRefreshTime("ConsumeRank");
            ClientNotifier.Instance().NotifyAll(NotifyType.LadderUpdate_Consume);
        }
    }
}
