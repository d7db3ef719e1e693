/*
 * Game server stand-in, quest, sign-in and reward area.
 * Quests: a gamer holds each quest of QuestSource that is open to it (every required quest done, the
 * VIP level reached, not done before); they are accepted at login and after each completion. An
 * objective's progress starts at 0, a level objective at the gamer's level, and is renewed
 * (ObjectiveRenew) when the gamer levels up. A quest is finished when all its objectives are reached
 * and, for a quest with a time window, within the window (minutes from midnight); its rewards are given
 * (values, exp, items) and the quests it opens are accepted.
 * Sign-in (the client's TimeUtil keys): a day is month * 100 + day; the streak ContinueSignDay counts on
 * within a month and starts at day 1 of a new month; the reward is the Sign RewardSource of the streak day.
 * A day is signed once, twice when its reward names a VIP level (RelatedValue) the gamer has.
 * Online rewards are taken in order (CompareValue 1, 2, ...), each after RelatedValue more minutes online
 * today; NextOnlineRewardTime is the second of today's online time the next one waits for.
 * Level rewards: reaching a LevelUpReward source's level (CompareValue) adds it to the gamer's rewards
 * (RewardAdd), up to its MaxTotalNumber; GetAchievementReward gives a reward the gamer holds and removes it.
 * Whatever raises a gamer's level calls LevelUp for the objectives and rewards that follow.
 * A CD key (GameWorld.CDKeys, issued by the server's options) is exchanged once for its RewardSource.
 */

namespace GameServer
{
    public static class QuestService
    {
        public static void Register(GameServerHost host)
        {
            host.Register(ServiceID.FinishQuest, FinishQuest);
            host.Register(ServiceID.Sign, Sign);
            host.Register(ServiceID.GetOnlineReward, GetOnlineReward);
            host.Register(ServiceID.GetAchievementReward, GetReward);
            host.Register(ServiceID.GetExchangeReward, ExchangeCDKey);
        }

        /// <summary>At login: the open quests, and the first online reward's wait.</summary>
        public static void Login(GameWorld world, Gamer g)
        {
            AcceptOpenQuests(world, g);
            LevelRewards(world, g);
            if (g.ActivityData.DailyOnlineRewardTimes == 0 && g.ActivityData.NextOnlineRewardTime == 0)
            {
                g.ActivityData.NextOnlineRewardTime = OnlineWait(world, 1);
            }
        }

        /// <summary>The seconds the online reward of that order waits for (int.MaxValue when there is none).</summary>
        private static int OnlineWait(GameWorld world, int order)
        {
            RewardSource next = OnlineReward(world, order);
            return next == null ? int.MaxValue : next.RelatedValue * 60;
        }

        private static RewardSource OnlineReward(GameWorld world, int order)
        {
            return world.Sources.List<RewardSource>().FirstOrDefault(s => s.Type == RewardType.OnlineReward && s.CompareValue == order);
        }

        /// <summary>Args: reward ID. Answers the reward, then GamerGetOnlineReward: I0 reward, I1 today's rewards taken,
        /// I2 next reward time, I3 seconds until it. Too early: GamerOnlineRewardIsNotReady with today's online seconds.</summary>
        private static void GetOnlineReward(Request r)
        {
            Gamer g = r.Gamer;
            GamerActivityData activity = g.ActivityData;
            RewardSource source = OnlineReward(r.World, activity.DailyOnlineRewardTimes + 1);
            if (source == null || source.RewardID != r.IntArg(0))
            {
                r.Fail(GameExceptionType.Unknown, "online reward " + r.Arg(0) + " is not the next one");
                return;
            }
            int online = g.CoreData.TodayOnlineTime + (int)(DateTime.Now - g.LastTickTime).TotalSeconds;
            if (online < activity.NextOnlineRewardTime)
            {
                r.Fail(GameExceptionType.GamerOnlineRewardIsNotReady, online.ToString());
                return;
            }
            activity.DailyOnlineRewardTimes++;
            int wait = OnlineWait(r.World, activity.DailyOnlineRewardTimes + 1);
            activity.NextOnlineRewardTime = wait == int.MaxValue ? int.MaxValue : online + wait;
            ItemService.Give(r.World, g, source.RewardValueList, source.RewardItemList, 0).ForEach(r.Reply);
            Message got = new Message { Type = (int)GameLogType.GamerGetOnlineReward };
            got.Int.AddRange(new[] { source.RewardID, activity.DailyOnlineRewardTimes, activity.NextOnlineRewardTime, wait });
            r.Reply(got);
            Progress(r.World, g, ObjectiveTriggerType.GetOnlineReward, string.Empty, 1).ForEach(r.Reply);
        }

        /// <summary>Adds the quests open to the gamer that it does not hold; returns their QuestAccept messages.</summary>
        public static List<Message> AcceptOpenQuests(GameWorld world, Gamer g)
        {
            GamerQuestData data = g.QuestData;
            List<Message> accepted = new List<Message>();
            foreach (QuestSource source in world.Sources.List<QuestSource>().OrderBy(q => q.QuestID))
            {
                if (data.QuestHistory.Contains(source.QuestID) || data.ProgressList.Any(p => p.SourceID == source.QuestID)
                    || !source.RequireCompleteQuestList.All(data.QuestHistory.Contains) || g.VIPData.Level < source.RequireVIPLevel
                    || IsLocked(world, data, source.QuestID)
                    || (!string.IsNullOrEmpty(source.UniqueID) && data.ProgressList.Any(p => world.Sources.Get<QuestSource>(p.SourceID).UniqueID == source.UniqueID)))
                {
                    continue;
                }
                QuestProgress quest = new QuestProgress { SourceID = source.QuestID };
                quest.ObjectiveList.AddRange(source.ObjectiveList.Select(o => new ProgressObjective
                {
                    Code = o.Code,
                    MaxStatus = o.MaxStatus,
                    Status = o.Type == ObjectiveTriggerType.GamerLevelUp_Level ? Math.Min(g.CoreData.Level, o.MaxStatus) : 0
                }));
                data.ProgressList.Add(quest);
                Message msg = new Message { Type = (int)GameLogType.QuestAccept };
                msg.Obj.Add(SerializationHelper.Serialize(quest));
                accepted.Add(msg);
            }
            return accepted;
        }

        /// <summary>A quest that others name as their next quest opens when one of them is done.</summary>
        private static bool IsLocked(GameWorld world, GamerQuestData data, int questID)
        {
            List<QuestSource> before = world.Sources.List<QuestSource>().Where(q => q.NextQuestList.Contains(questID)).ToList();
            return before.Count > 0 && !before.Any(q => data.QuestHistory.Contains(q.QuestID));
        }

        /// <summary>Counts amount on each held quest objective of that type (and code, when the objective names one),
        /// up to its maximum; ObjectiveRenew for each. Whatever the gamer does that a quest counts calls it.</summary>
        public static List<Message> Progress(GameWorld world, Gamer g, ObjectiveTriggerType type, string code, int amount)
        {
            List<Message> renewed = new List<Message>();
            foreach (QuestProgress quest in g.QuestData.ProgressList)
            {
                QuestSource source = world.Sources.Get<QuestSource>(quest.SourceID);
                for (int i = 0; i < source.ObjectiveList.Count && i < quest.ObjectiveList.Count; i++)
                {
                    Objective objective = source.ObjectiveList[i];
                    ProgressObjective progress = quest.ObjectiveList[i];
                    if (objective.Type != type || amount <= 0 || (!string.IsNullOrEmpty(objective.Code) && objective.Code != code) || progress.Status >= progress.MaxStatus)
                    {
                        continue;
                    }
                    progress.Status = Math.Min(progress.MaxStatus, progress.Status + amount);
                    renewed.Add(Renew(quest, progress.Code));
                }
            }
            return renewed;
        }

        /// <summary>The pushes after a level-up: the level objectives renewed, the level rewards reached.</summary>
        public static List<Message> LevelUp(GameWorld world, Gamer g)
        {
            List<Message> msgs = RenewLevelObjectives(world, g);
            msgs.AddRange(LevelRewards(world, g));
            return msgs;
        }

        /// <summary>Adds each level reward the gamer's level reaches and has not had; RewardAdd (O0 the reward) for each.</summary>
        private static List<Message> LevelRewards(GameWorld world, Gamer g)
        {
            List<Message> added = new List<Message>();
            foreach (RewardSource source in world.Sources.List<RewardSource>().Where(s => s.Type == RewardType.LevelUpReward && s.CompareValue <= g.CoreData.Level))
            {
                added.AddRange(AddReward(g, source));
            }
            return added;
        }

        /// <summary>Adds the reward to the gamer's rewards unless he has had it MaxTotalNumber times; RewardAdd (O0 the reward).</summary>
        public static List<Message> AddReward(Gamer g, RewardSource source)
        {
            List<Message> added = new List<Message>();
            GamerActivityData activity = g.ActivityData;
            RewardHistory history = activity.RewardHistoryList.FirstOrDefault(h => h.RewardID == source.RewardID);
            if (history != null && source.MaxTotalNumber > 0 && history.TotalNumber >= source.MaxTotalNumber)
            {
                return added;
            }
            if (history == null)
            {
                history = new RewardHistory { RewardID = source.RewardID };
                activity.RewardHistoryList.Add(history);
            }
            history.DailyNumber++;
            history.TotalNumber++;
            Reward reward = ToReward(source);
            activity.RewardList.Add(reward);
            Message msg = new Message { Type = (int)GameLogType.RewardAdd };
            msg.Obj.Add(SerializationHelper.Serialize(reward));
            added.Add(msg);
            return added;
        }

        /// <summary>Args: reward ID. Answers the reward given, RewardGet (I0 reward ID), then RewardRemove (I0 reward ID).</summary>
        private static void GetReward(Request r)
        {
            GetReward(r, r.IntArg(0));
        }

        /// <summary>
        /// Gives a reward the gamer holds and removes it: the reward given, RewardGet (I0 reward ID; not for an activity's
        /// claim, whose screens open the reward box at RewardRemove), then RewardRemove (I0 reward ID).
        /// </summary>
        public static void GetReward(Request r, int rewardID, bool got = true)
        {
            Gamer g = r.Gamer;
            Reward reward = g.ActivityData.RewardList.FirstOrDefault(x => x.RewardID == rewardID);
            if (reward == null)
            {
                r.Fail(GameExceptionType.Unknown, "no reward " + rewardID);
                return;
            }
            g.ActivityData.RewardList.Remove(reward);
            ItemService.Give(r.World, g, reward.RewardValueList, reward.RewardItemList, 0).ForEach(r.Reply);
            foreach (GameLogType type in got ? new[] { GameLogType.RewardGet, GameLogType.RewardRemove } : new[] { GameLogType.RewardRemove })
            {
                Message msg = new Message { Type = (int)type };
                msg.Int.Add(rewardID);
                r.Reply(msg);
            }
        }

        /// <summary>Args: the code. Answers the reward given, then GamerExchangedCDKey: I0 reward ID, O0 the Reward.</summary>
        private static void ExchangeCDKey(Request r)
        {
            string code = r.Arg(0).Trim();
            int rewardID;
            RewardSource source = r.World.CDKeys.TryGetValue(code, out rewardID) ? r.World.Sources.Get<RewardSource>(rewardID) : null;
            if (source == null)
            {
                r.Fail(GameExceptionType.GamerCDKeyIsInvalid);
                return;
            }
            if (!r.World.UsedCDKeys.Add(code))
            {
                r.Fail(GameExceptionType.GamerCDKeyHasUsed);
                return;
            }
            ItemService.Give(r.World, r.Gamer, source.RewardValueList, source.RewardItemList, 0).ForEach(r.Reply);
            Message exchanged = new Message { Type = (int)GameLogType.GamerExchangedCDKey };
            exchanged.Int.Add(source.RewardID);
            exchanged.Obj.Add(SerializationHelper.Serialize(ToReward(source)));
            r.Reply(exchanged);
        }

        /// <summary>A gamer's reward made from its source.</summary>
        private static Reward ToReward(RewardSource source)
        {
            return new Reward
            {
                RewardID = source.RewardID,
                RewardName = source.Name,
                RewardValueList = source.RewardValueList,
                RewardItemList = source.RewardItemRewardList.Select(i => new Item(i.ItemID, i.Number)).ToList(),
                IsDirect = source.IsDirectReward,
                RelatedValue = source.RelatedValue
            };
        }

        /// <summary>ObjectiveRenew: I0 progress type, S0 objective code, O0 the quest.</summary>
        public static Message Renew(QuestProgress quest, string code)
        {
            Message msg = new Message { Type = (int)GameLogType.ObjectiveRenew };
            msg.Int.Add((int)ProgressType.Quest);
            msg.Str.Add(code ?? string.Empty);
            msg.Obj.Add(SerializationHelper.Serialize(quest));
            return msg;
        }

        /// <summary>ObjectiveRenew (I0 progress type, S0 objective code, O0 the quest) for each level objective the gamer's level moved.</summary>
        public static List<Message> RenewLevelObjectives(GameWorld world, Gamer g)
        {
            List<Message> renewed = new List<Message>();
            foreach (QuestProgress quest in g.QuestData.ProgressList)
            {
                QuestSource source = world.Sources.Get<QuestSource>(quest.SourceID);
                for (int i = 0; i < source.ObjectiveList.Count && i < quest.ObjectiveList.Count; i++)
                {
                    ProgressObjective objective = quest.ObjectiveList[i];
                    int status = Math.Min(g.CoreData.Level, objective.MaxStatus);
                    if (source.ObjectiveList[i].Type != ObjectiveTriggerType.GamerLevelUp_Level || objective.Status == status)
                    {
                        continue;
                    }
                    objective.Status = status;
                    renewed.Add(Renew(quest, objective.Code));
                }
            }
            return renewed;
        }

        /// <summary>Args: none. Answers the day's reward, then GamerSign: I0 streak day, I1 last sign day, I2 the reward's multiplier.</summary>
        private static void Sign(Request r)
        {
            Gamer g = r.Gamer;
            GamerExtraData extra = g.ExtraData;
            DateTime today = DateTime.Now;
            int todayKey = today.Month * 100 + today.Day;
            int day = extra.ContinueSignDay;
            if (extra.LastSignDay != todayKey)
            {
                day = extra.ContinueSignDay / 100 == today.Month ? extra.ContinueSignDay + 1 : today.Month * 100 + 1;
                extra.DailySignRewardTimes = 0;
            }
            RewardSource source = r.World.Sources.List<RewardSource>().FirstOrDefault(s => s.Type == RewardType.Sign && s.CompareValue == day);
            int maxTimes = source != null && source.RelatedValue > 0 && g.VIPData.Level >= source.RelatedValue ? 2 : 1;
            if (source == null || extra.DailySignRewardTimes >= maxTimes)
            {
                r.Fail(GameExceptionType.GamerSignAlready);
                return;
            }
            extra.ContinueSignDay = day;
            extra.LastSignDay = todayKey;
            extra.DailySignRewardTimes++;
            ItemService.Give(r.World, g, source.RewardValueList, source.RewardItemList, 0).ForEach(r.Reply);
            Message signed = new Message { Type = (int)GameLogType.GamerSign };
            signed.Int.AddRange(new[] { day, todayKey, 1 });
            r.Reply(signed);
        }

        /// <summary>Now within the quest's window of minutes from midnight (when it has one).</summary>
        private static bool InTime(QuestSource source)
        {
            double minutes = DateTime.Now.TimeOfDay.TotalMinutes;
            return !source.HasTimeLimit || (minutes > source.StartTime && minutes < source.EndTime);
        }

        /// <summary>Args: quest ID. Answers the rewards, QuestComplete (I0 quest ID), then QuestAccept for each quest it opens.</summary>
        private static void FinishQuest(Request r)
        {
            Gamer g = r.Gamer;
            int questID = r.IntArg(0);
            if (g.QuestData.QuestHistory.Contains(questID))
            {
                r.Fail(GameExceptionType.QuestHasAlreadyCompleted, questID.ToString());
                return;
            }
            QuestProgress quest = g.QuestData.ProgressList.FirstOrDefault(q => q.SourceID == questID);
            QuestSource source = r.World.Sources.Get<QuestSource>(questID);
            if (quest == null || source == null)
            {
                r.Fail(GameExceptionType.QuestIsNotFound, questID.ToString());
                return;
            }
            if (!ObjectiveHelper.HasCompleted(quest) || !InTime(source))
            {
                r.Fail(GameExceptionType.Unknown, "quest " + questID + " is not reached");
                return;
            }
            g.QuestData.ProgressList.Remove(quest);
            g.QuestData.QuestHistory.Add(questID);
            ItemService.Give(r.World, g, source.RewardList, source.RewardItemList.Select(i => new Item(i.ItemID, i.Number)), source.RewardExp).ForEach(r.Reply);
            Message done = new Message { Type = (int)GameLogType.QuestComplete };
            done.Int.Add(questID);
            r.Reply(done);
            foreach (Message msg in AcceptOpenQuests(r.World, g))
            {
                r.Reply(msg);
            }
        }
    }
}
