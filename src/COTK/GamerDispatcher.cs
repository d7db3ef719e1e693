/*
 * Applies the server's player-related messages to the client. Each public method unpacks one
 * Message by reading its typed slots (Str, Int, Dbl, Dat, Obj, Bool) at fixed positions, so each
 * index must match the order in which the server writes those values. QueryGamerInfo builds the
 * LocalGamer that becomes LocalCache.Gamer. Every other handler reads that shared cached gamer and
 * changes it in place, so they depend on the login data having arrived first. After changing
 * state, a handler usually broadcasts a NotifyType through ClientNotifier, packing any values the
 * interface needs into a GameEvent in a fixed argument order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYMEZO.Game;
using DrasaNia.Framework;
using model;
using chameleon;
using UnityEngine;
using COTK.Plugin;

namespace COTK
{
    public static class GamerDispatcher
    {
        /// <summary>
        /// Hands the first string of the message, the login token, to ChameleonSDK.onLoginRsp;
        /// nothing is stored locally.
        /// </summary>
        public static void SetSDKInfo(Message msg)
        {
            string token = msg.Str.Get(0);

            Debug.Log("receive sdk info...");
            ChameleonSDK.onLoginRsp(token);
        }
        
        #region 玩家资料
        /// <summary>
        /// Builds a complete LocalGamer from the login response and installs it as
        /// LocalCache.Gamer. Int slots 0 to 14 are read before the object lists and slots 15 to 20
        /// after them, so the slot index, not the position in the initializer, decides which value
        /// lands in which field. Object slots 0 to 15 are deserialized into lists and sub-records,
        /// and the hero list is also converted with ToContainerList.
        /// </summary>
        public static void QueryGamerInfo(Message msg)
        {
            Debug.Log("query gamer info");
            LocalGamer gamer = new LocalGamer()
            {
                GamerID = msg.Str.GetGuid(0),
                Name = msg.Str.Get(1),
                Code = msg.Str.Get(2),
                Gender = (Gender)msg.Int.Get(0),
                Level = msg.Int.Get(1),
                Exp = msg.Int.Get(2),
                Energy = msg.Int.Get(3),
                MaxHeroSlotNumber = msg.Int.Get(4),

                NextEnergyRestoreTime = msg.Dat.Get<DateTime>(0),
                DailyBuyEnergyTimes = msg.Int.Get(5),
                DailyAutoCampaignTimes = msg.Int.Get(6),

                ContinueSignDay = msg.Int.Get(7),
                LastSignDay = msg.Int.Get(8),
                DailyBuyMoneyTimes = msg.Int.Get(9),

                tutorialStep = msg.Int.Get(10),

                TodayOnlineTime = msg.Int.Get(11),
                DailyOnlineRewardTimes = msg.Int.Get(12),
                NextOnlineRewardTime = msg.Int.Get(13),

                ModifyNameTimes = msg.Int.Get(14),

                ValueList = msg.Obj.Get(0).Deserialize<List<GameValue>>(),
                QuestList = msg.Obj.Get(1).Deserialize<List<QuestProgress>>(),
                QuestHistoryList = msg.Obj.Get(2).Deserialize<List<int>>(),
                ItemList = msg.Obj.Get(3).Deserialize<List<Item>>(),
                HeroList = msg.Obj.Get(4).Deserialize<List<Hero>>().ToContainerList(),
				FormationGroupList = msg.Obj.Get(5).Deserialize<List<FormationGroup>>(),
				CampaignHistoryList = msg.Obj.Get(6).Deserialize<List<CampaignHistory>>(),
                MailList = msg.Obj.Get(7).Deserialize<List<MailRecord>>(),

                VIPData = msg.Obj.Get(8).Deserialize<GamerVIPData>(),
                Passport = msg.Obj.Get(9).Deserialize<Passport>(),

                RewardList = msg.Obj.Get(10).Deserialize<List<Reward>>(),
                RewardHistoryList = msg.Obj.Get(11).Deserialize<List<RewardHistory>>(),
                LegendHistoryList = msg.Obj.Get(12).Deserialize<List<LegendHistory>>(),

                SpecialActivityData = msg.Obj.Get(13).Deserialize<GamerSpecialActivityData>(),
                TowerData = msg.Obj.Get(14).Deserialize<GamerTowerData>(),
                GuildData = msg.Obj.Get(15).Deserialize<GamerGuildData>(),

                TotalOnlineTime = msg.Int.Get(15),
                
                DailySignRewardTimes = msg.Int.Get(16),
                ContinuousLoginDay = msg.Int.Get(17),
                DailyChatTimes = msg.Int.Get(18),

                GroupID = msg.Int.Get(19),
                TotalApplyTimes = msg.Int.Get(20)
                
            };

			LocalCache.Server.Version = msg.Str.Get(3);
            // Stores server time minus local time. For example, server 12:00:05 against local
            // 12:00:00 gives +5 seconds, so adding this difference to DateTime.Now approximates
            // the server clock. It is set before the time config refresh on the next line.
            LocalCache.Server.ServerTimeDiff = msg.Dat.Get<DateTime>(1) - DateTime.Now;
            GameManager.getInstance().getConfig().refreshTimeConfig.Update();

			// Items are tidied by ItemHelper.CleanUp before the gamer is published in the cache,
			// so readers of LocalCache.Gamer see the cleaned list.
			CYMEZO.Game.ItemHelper.CleanUp(gamer.ItemList);
			LocalCache.Gamer = gamer;


            //为了兼容之前的频道活动数据, 必须移除已经失效的数据
			gamer.QuestList.RemoveAll(new Predicate<QuestProgress>(q => q.Data == null));
            // Login statistics are reported with the gamer's name, level and the cached server ID.
            StatisticTools.Login(gamer.Name, gamer.Level, LocalCache.serverID);


            // Sent only after LocalCache.Gamer is assigned, so listeners reacting to the login can
            // already read the new gamer.
            ClientNotifier.Instance().NotifyAll(NotifyType.GamerLogin);

            SDK.AddAlias(gamer.GamerID.ToString());

            GameEvent evt = new GameEvent();
            // The argument is the time remaining until the next online reward,
            // NextOnlineRewardTime minus TodayOnlineTime; for example, 600 and 450 give 150, in
            // whatever unit the server uses for both.
            evt.addArgs(gamer.NextOnlineRewardTime - gamer.TodayOnlineTime);
            ClientNotifier.Instance().NotifyAll(NotifyType.RefreshOnlineRewardTime, evt);

            // Notification setup runs last, after the gamer, server version and time difference
            // are all in place.
            NotifyUtil.InitNotification();
        }

        /// <summary>
        /// Applies a level and experience update. Only the third integer (exp) gates the update, so
        /// a message with exp of zero or less changes nothing and sends no event.
        /// </summary>
        public static void GainExp(Message msg)
        {
            int level = msg.Int.Get(0);
            int realexp = msg.Int.Get(1);
            int exp = msg.Int.Get(2);
            double exppercentage = msg.Dbl.Get(0);

            LocalGamer gamer = LocalCache.Gamer;
            if (exp <= 0)
                return;

            gamer.Level = level;
            // The stored Exp is the percentage double converted with Convert.ToInt32, which rounds
            // to the nearest integer with ties to even: 42.5 gives 42 and 43.5 gives 44.
            gamer.Exp = Convert.ToInt32(exppercentage);
            GameEvent evt = new GameEvent();
            // Listeners receive realexp first and exp second.
            evt.addArgs(realexp);
            evt.addArgs(exp);
            ClientNotifier.Instance().NotifyAll(NotifyType.GamerGainExp, evt);
        }

        /// <summary>
        /// Follows the same pattern as GainExp, but for VIP data. An exp of zero or less returns
        /// early; otherwise the VIP level and the raw new experience from slot 3 replace the cached
        /// values.
        /// </summary>
        public static void GainVIPExp(Message msg)
        {
            int level = msg.Int.Get(0);
            int realexp = msg.Int.Get(1);
            int exp = msg.Int.Get(2);
            int newexp = msg.Int.Get(3);

            LocalGamer gamer = LocalCache.Gamer;
            if (exp <= 0)
                return;

            gamer.VIPData.Level = level;
            gamer.VIPData.Exp = newexp;

            GameEvent evt = new GameEvent();
            evt.addArgs(realexp);
            evt.addArgs(exp);
            ClientNotifier.Instance().NotifyAll(NotifyType.GamerGainVIPExp, evt);
        }

        /// <summary>
        /// Energy is replaced with the absolute value sent by the server; the restored amount only
        /// travels in the event.
        /// </summary>
        public static void ChangeEnergy(Message msg)
        {
            int energy = msg.Int.Get(0);
            int restoreEnergy = msg.Int.Get(1);

            LocalGamer gamer = LocalCache.Gamer;
            gamer.Energy = energy;

            GameEvent evt = new GameEvent();
            evt.addArgs(restoreEnergy);
            ClientNotifier.Instance().NotifyAll(NotifyType.GamerChangeEnergy, evt);
        }

        /// <summary>
        /// Handles timed energy regeneration by storing the new energy and the next restore moment.
        /// It then raises the same GamerChangeEnergy notification as ChangeEnergy with a restored
        /// amount of 0, so one listener serves both paths.
        /// </summary>
        public static void RestoreEnergy(Message msg)
        {
            DateTime time = msg.Dat.Get<DateTime>(0);
            int energy = msg.Int.Get(0);

            LocalGamer gamer = LocalCache.Gamer;
            gamer.Energy = energy;
            gamer.NextEnergyRestoreTime = time;

            GameEvent evt = new GameEvent();
            evt.addArgs(0);
            ClientNotifier.Instance().NotifyAll(NotifyType.GamerChangeEnergy, evt);
        }

        /// <summary>
        /// Only the daily purchase counter is updated; no notification follows.
        /// </summary>
        public static void BuyEnergy(Message msg)
        {
            int dailyBuyEnergyTimes = msg.Int.Get(0);

            LocalGamer gamer = LocalCache.Gamer;
            gamer.DailyBuyEnergyTimes = dailyBuyEnergyTimes;
        }

        /// <summary>
        /// The purchase counter is stored, while rmb and money are passed to listeners in that
        /// order and are not applied to the value list here.
        /// </summary>
        public static void BuyMoney(Message msg)
        {
            int dailyBuyMoneyTimes = msg.Int.Get(0);
            int rmb = msg.Int.Get(1);
            int money = msg.Int.Get(2);

            LocalGamer gamer = LocalCache.Gamer;
            gamer.DailyBuyMoneyTimes = dailyBuyMoneyTimes;

            GameEvent evt = new GameEvent();
            evt.addArgs(rmb);
            evt.addArgs(money);
            ClientNotifier.Instance().NotifyAll(NotifyType.GamerBuyMoney, evt);

        }

        /// <summary>
        /// Drops every daily quest from the cache, then asks the server for fresh gamer info and
        /// the gacha list.
        /// </summary>
        public static void DailyRenew(Message msg)
        {
			LocalCache.Gamer.QuestList.RemoveAll(q => q.Data.Type == QuestType.Daily);
            Controllers.DataSender.RefreshGamerInfo();
            Controllers.DataSender.QueryGachaList();
        }

        /// <summary>
        /// The day counters are replaced with the server's values, but DailySignRewardTimes is
        /// incremented locally, so it stays correct only if each Sign message is applied exactly
        /// once.
        /// </summary>
        public static void Sign(Message msg)
        {
            int day = msg.Int.Get(0);
            int lastSignDay = msg.Int.Get(1);
            int money = msg.Int.Get(2);

            LocalGamer gamer = LocalCache.Gamer;
            gamer.ContinueSignDay = day;
            gamer.LastSignDay = lastSignDay;
            gamer.DailySignRewardTimes++;

            GameEvent evt = new GameEvent();
            evt.addArgs(money);
            ClientNotifier.Instance().NotifyAll(NotifyType.GamerSign, evt);
        }

        /// <summary>
        /// The reward source is looked up in SourceCache by ID and sent with GetOnlineReward. A
        /// second event then carries nextPopupTime for the online reward countdown.
        /// </summary>
        public static void GetOnlineReward(Message msg)
        {
            int sourceID = msg.Int.Get(0);
            int dailyOnlineRewardTimes = msg.Int.Get(1);
            int nextOnlineRewardTime = msg.Int.Get(2);
            int nextPopupTime = msg.Int.Get(3);

            RewardSource source = SourceCache<RewardSource>.GetSource(sourceID);

            LocalGamer gamer = LocalCache.Gamer;
            gamer.DailyOnlineRewardTimes = dailyOnlineRewardTimes;
            gamer.NextOnlineRewardTime = nextOnlineRewardTime;

            GameEvent evt = new GameEvent();
            evt.addArgs(source);
            ClientNotifier.Instance().NotifyAll(NotifyType.GetOnlineReward, evt);

            GameEvent evt1 = new GameEvent();
            evt1.addArgs(nextPopupTime);
            ClientNotifier.Instance().NotifyAll(NotifyType.RefreshOnlineRewardTime, evt1);

        }

        /// <summary>
        /// Only the month VIP expiry changes, and the notification carries no arguments.
        /// </summary>
        public static void BuyMonthVIP(Message msg)
        {
            DateTime expireTime = msg.Dat.Get<DateTime>(0);

            LocalGamer gamer = LocalCache.Gamer;

            gamer.VIPData.MonthVIPExpireTime = expireTime;
            ClientNotifier.Instance().NotifyAll(NotifyType.GamerBuyMonthVIP);
        }

        /// <summary>
        /// Adds a recharge to ChargedRMB and consumes one use of the best matching charge reward.
        /// Candidates are entries whose Index is -1 or equals the charged index and whose Number is
        /// still above zero; among them, the highest Factor wins.
        /// </summary>
        public static void BuyRMB(Message msg)
        {
            int rmb = msg.Int.Get(0);
            int index = msg.Int.Get(1);

            LocalGamer gamer = LocalCache.Gamer;
            // Example: with A (Index -1, Factor 2, Number 1) and B (Index 3, Factor 5, Number 2),
            // index 3 selects B; with index 7, only A qualifies.
            ChargeReward reward = gamer.VIPData.ChargeRewardList.FindAll(r => (r.Index == -1 || r.Index == index) && r.Number > 0)
                                                                .OrderByDescending(r => r.Factor)
                                                                .FirstOrDefault();

            // An index of 0 never consumes a reward use, even when a candidate was found.
            if (index != 0 && reward != null)
            {
                reward.Number--;
            }

            gamer.VIPData.ChargedRMB += rmb;

            GameEvent evt = new GameEvent();
            evt.addArgs(rmb);
            evt.addArgs(reward != null && reward.Number > 0);

            ClientNotifier.Instance().NotifyAll(NotifyType.GamerBuyRMB, evt);
        }

        /// <summary>
        /// Passes the source good ID and the deserialized reward to listeners in that order; the
        /// cached gamer is not modified.
        /// </summary>
        public static void ExchangedCDKey(Message msg)
        {
            int sourceGoodID = msg.Int.Get(0);
            Reward reward = msg.Obj.Get(0).Deserialize<Reward>();

            LocalGamer gamer = LocalCache.Gamer;

            GameEvent evt = new GameEvent();
            evt.addArgs(sourceGoodID);
            evt.addArgs(reward);
            ClientNotifier.Instance().NotifyAll(NotifyType.GetExchangeReward, evt);
        }

        /// <summary>
        /// Reports a claimed reward by its ID only; removal from RewardList happens in
        /// RewardRemoveDone.
        /// </summary>
        public static void GetReward(Message msg)
        {
            int rewardID = msg.Int.Get(0);

            LocalGamer gamer = LocalCache.Gamer;
            Reward reward = gamer.RewardList.Find(r => r.RewardID == rewardID);

            GameEvent evt = new GameEvent();
            evt.addArgs(rewardID);
            ClientNotifier.Instance().NotifyAll(NotifyType.RewardGet, evt);
        }

        /// <summary>
        /// Appends the new reward and counts it in RewardHistoryList, creating a history record for
        /// its ID the first time it appears. Both the daily and total counters rise by one per
        /// message, so duplicate messages are counted twice.
        /// </summary>
        public static void AddReward(Message msg)
        {
            Reward reward = msg.Obj.Get(0).Deserialize<Reward>();

            LocalGamer gamer = LocalCache.Gamer;
            gamer.RewardList.Add(reward);

            RewardHistory rh = gamer.RewardHistoryList.Find(h => h.RewardID == reward.RewardID);
            if (rh == null)
            {
                rh = new RewardHistory()
                {
                    RewardID = reward.RewardID
                };
                gamer.RewardHistoryList.Add(rh);
            }

            rh.DailyNumber++;
            rh.TotalNumber++;

            GameEvent evt = new GameEvent();
            evt.addArgs(reward);
            ClientNotifier.Instance().NotifyAll(NotifyType.RewardAdd, evt);

        }

        /// <summary>
        /// Uses the same history bookkeeping as AddReward without adding a reward; the event
        /// carries the updated history record.
        /// </summary>
        public static void AddRewardHistory(Message msg)
        {
            int rewardID = msg.Int.Get(0);

            LocalGamer gamer = LocalCache.Gamer;
            RewardHistory rh = gamer.RewardHistoryList.Find(h => h.RewardID == rewardID);
            if (rh == null)
            {
                rh = new RewardHistory()
                {
                    RewardID = rewardID
                };
                gamer.RewardHistoryList.Add(rh);
            }

            rh.DailyNumber++;
            rh.TotalNumber++;

            GameEvent evt = new GameEvent();
            evt.addArgs(rh);
            ClientNotifier.Instance().NotifyAll(NotifyType.RewardAddHistory, evt);
        }

        /// <summary>
        /// Both the name and the server's count of name changes are replaced from the message.
        /// </summary>
        public static void ChangeName(Message msg)
        {
            string name = msg.Str.Get(0);
            int times = msg.Int.Get(0);

            LocalGamer gamer = LocalCache.Gamer;
            gamer.Name = name;
            gamer.ModifyNameTimes = times;

            ClientNotifier.Instance().NotifyAll(NotifyType.GamerChangeName);
        }

        /// <summary>
        /// Removes the first reward with the given ID. If none matches, List.Remove finds nothing
        /// and the list is unchanged, but the event is still sent.
        /// </summary>
        public static void RewardRemoveDone(Message msg)
        {
            int rewardID = msg.Int.Get(0);

            LocalGamer gamer = LocalCache.Gamer;
            Reward reward = gamer.RewardList.Find(it => it.RewardID == rewardID);
            gamer.RewardList.Remove(reward);

            GameEvent evt = new GameEvent();
            evt.addArgs(rewardID);
            ClientNotifier.Instance().NotifyAll(NotifyType.RewardRemoveDone, evt);
        }


        /// <summary>
        /// Applies gains or costs to currencies, one other game value and items. Amounts arrive as
        /// positive magnitudes: a RES_COST message negates them, and any other message type adds
        /// them. Each nonzero currency change raises its own event carrying the unsigned amount.
        /// </summary>
        public static void DepositChange(Message msg)
        {
            bool bSub = (msg.Type == Protocal.RES_COST);
            int changeRMB = msg.Int.Get(0);
            int changeMoney = msg.Int.Get(1);
            GameValueType gameValueType = (GameValueType)msg.Int.Get(2);
            int changeGameValue = msg.Int.Get(3);
            List<Item> changeItems = msg.Obj.Get(0).Deserialize<List<Item>>();

            LocalGamer gamer = LocalCache.Gamer;
            if (changeRMB != 0)
            {
                // Example: RES_COST with changeRMB 30 subtracts 30 from RMB, and the event still
                // carries 30.
                gamer.ValueList.Change(GameValueType.RMB, bSub ? -changeRMB : changeRMB);

                GameEvent evt = new GameEvent();
                evt.addArgs(changeRMB);
                ClientNotifier.Instance().NotifyAll(NotifyType.GamerChangeRMB, evt);
            }

            if (changeMoney != 0)
            {
                gamer.ValueList.Change(GameValueType.Money, bSub ? -changeMoney : changeMoney);

                GameEvent evt = new GameEvent();
                evt.addArgs(changeMoney);
                ClientNotifier.Instance().NotifyAll(NotifyType.GamerChangeMoney, evt);
            }

            // GameValueType.NULL marks that no extra value changed; for any other type, the value
            // is changed even when its amount is zero.
            if (gameValueType != GameValueType.NULL)
            {
                gamer.ValueList.Change(gameValueType, bSub ? -changeGameValue : changeGameValue);

                GameEvent evt = new GameEvent();
                evt.addArgs(gameValueType);
                evt.addArgs(changeGameValue);
                ClientNotifier.Instance().NotifyAll(NotifyType.GamerChangeGameValue, evt);
            }

			// Items are matched by SlotKey. On a cost the number is subtracted, while on a gain
			// the server's number replaces the count, so it is a total rather than a delta. Any
			// matched item that falls to zero or below is removed.
			if (changeItems.Count > 0)
			{
				foreach (var item in changeItems)
				{
					Item sItem = gamer.ItemList.GetItemBySlotKey(item.SlotKey);
					if (sItem != null)
					{
						if (bSub)
						{
							sItem.Number -= item.Number;
						}
						else
						{
							sItem.Number = item.Number;
						}
						if (sItem.Number <= 0)
						{
							gamer.ItemList.Remove(sItem);
						}
					}
					else
					{
						// Items without a matching slot are added only when their Data is present,
						// whatever the message type.
						if (item.Data != null)
                        {
							gamer.ItemList.AddItem(item, null);
                        }
					}
				}
				// A single ItemListUpdate is sent after all items are processed, and only when the
				// incoming item list was non-empty.
				ClientNotifier.Instance().NotifyAll(NotifyType.ItemListUpdate);
			}
        }

        /// <summary>
        /// Replaces the objective list of an existing progress entry. Quests are matched by
        /// SourceID, and the event carries the quest plus its objective whose Code equals the
        /// message's code, or null if none matches. Special activity progress is matched by
        /// SourceID and Group and is updated without notification; other progress types are
        /// ignored.
        /// </summary>
        public static void ObjectiveRenew(Message msg)
        {
            ProgressType progressType = (ProgressType)msg.Int.Get(0);
            string code = msg.Str.Get(0);
            LocalGamer gamer = LocalCache.Gamer;

            switch (progressType)
            {
                case ProgressType.Quest:
                    {
                        QuestProgress quest = msg.Obj.Get(0).Deserialize<QuestProgress>();
                        QuestProgress oldQuest = gamer.QuestList.Find(q => q.SourceID == quest.SourceID);
                        oldQuest.ObjectiveList = quest.ObjectiveList;
                        GameEvent evt = new GameEvent();
                        evt.addArgs(oldQuest);
                        evt.addArgs(oldQuest.ObjectiveList.Find(obj => obj.Code == code));
                        ClientNotifier.Instance().NotifyAll(NotifyType.QuestObjectiveRenew, evt);
                    }
                    break;
                case ProgressType.SpecialActivity:
                    {
                        SpecialActivityProgress sp = msg.Obj.Get(0).Deserialize<SpecialActivityProgress>();
                        SpecialActivityProgress oldSp = gamer.SpecialActivityData.ProgressList.Find(q => q.SourceID == sp.SourceID && sp.Group == q.Group);
                        oldSp.ObjectiveList = sp.ObjectiveList;
                    }
                    break;
            }
        }
        #endregion


        public static void RegistSuccess(Message msg)
        {
            ClientNotifier.Instance().NotifyAll(NotifyType.RegistSuccess);
        }

        /// <summary>
        /// Forwards the deserialized role list to listeners without caching it.
        /// </summary>
        public static void GetGamerRoles(Message msg)
        {
            List<GamerDisplay> gamerList = msg.Obj.Get(0).Deserialize<List<GamerDisplay>>();
            GameEvent e = new GameEvent();
            e.addArgs(gamerList);
            ClientNotifier.Instance().NotifyAll(NotifyType.GamerQueryRoles, e);
        }
    }
}
