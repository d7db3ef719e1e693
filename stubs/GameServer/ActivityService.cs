/*
 * Game server stand-in, activity, announcement and tutorial area. Every SpecialActivitySource row
 * is a running activity, open from the day the server started with no end (the sources name no
 * dates). A group's reward (RewardSource) is given once as its limits allow: its values and items,
 * counted in the gamer's RewardHistoryList. The login activity gives the group of the gamer's
 * ContinuousLoginDay; a progress activity gives a group once its objective is reached. A gamer holds a
 * progress of each activity group with objectives from his login; what he does that an objective counts
 * adds to it (Progress), and a group it reaches puts its reward among his pending rewards, to be taken
 * once. Each day he logs in counts for ServerDailyLogin. An activity's ranking orders the gamers by
 * their first objective's progress. The daily
 * draw picks one item of the activity's first reward, once a day, claimed later by the gamer.
 * Announcements: the operator's lines of announcements.txt, sent to each gamer at login.
 */

namespace GameServer
{
    public static class ActivityService
    {
        private static readonly Random random = new Random();
        private static readonly DateTime started = DateTime.Today;

        public static void Register(GameServerHost host)
        {
            host.Register(ServiceID.QuerySpecialActivity, QuerySpecialActivityList);
            host.Register(ServiceID.QuerySpecialActivity_One, QuerySpecialActivity);
            host.Register(ServiceID.GetContinuousLoginReward, GetContinuousLoginReward);
            host.Register(ServiceID.GetSpecialActivityReward, GetSpecialActivityReward);
            host.Register(ServiceID.QueryActivityGacha, QueryActivityGacha);
            host.Register(ServiceID.DailyGacha, DailyGacha);
            host.Register(ServiceID.GetDailyGachaReward, GetDailyGachaReward);
        }

        public static void LoadAnnouncements(GameWorld world, string file)
        {
            foreach (string line in System.IO.File.ReadAllLines(file).Where(l => l.Trim().Length > 0 && !l.StartsWith("#")))
            {
                string[] parts = line.Split(new[] { '|' }, 3).Select(p => p.Trim()).ToArray();
                world.Announcements.Add(new Announcement
                {
                    Index = world.Announcements.Count + 1, Type = (AnnouncementType)int.Parse(parts[0]), Period = int.Parse(parts[1]), Content = parts[2],
                    EndTime = DateTime.MaxValue, LastUpdateTime = DateTime.Now, UniqueID = Guid.NewGuid()
                });
            }
        }

        /// <summary>ChatAnnouncementQuery: O0 [Announcement].</summary>
        public static Message AnnouncementList(GameWorld world)
        {
            Message msg = new Message { Type = (int)GameLogType.ChatAnnouncementQuery };
            msg.Obj.Add(SerializationHelper.Serialize(world.Announcements));
            return msg;
        }

        private static SpecialActivity Activity(GameWorld world, SpecialActivitySource source)
        {
            SpecialActivity activity = new SpecialActivity
            {
                UniqueID = Guid.NewGuid(), SpecialActivityID = source.SpecialActivityID, Status = ActivityStatus.Ongoing,
                StartTime = started, EndTime = DateTime.MaxValue, NextRenewTime = DateTime.MaxValue, RemoveTime = DateTime.MaxValue,
                EnableGetReward = true
            };
            Objective first = source.ObjectiveList.FirstOrDefault();
            foreach (Gamer gamer in world.Gamers.Values)
            {
                SpecialActivityProgress progress = first == null ? null
                    : gamer.SpecialActivityData.ProgressList.FirstOrDefault(p => p.SourceID == source.SpecialActivityID && p.Group == first.Group);
                if (progress != null && progress.ObjectiveList[0].Status > 0)
                {
                    activity.RankingList.Add(new SpecialActivityRanking
                    {
                        Group = first.Group, UniqueID = gamer.GamerID, Name = gamer.Name, CompareValue = progress.ObjectiveList[0].Status
                    });
                }
            }
            activity.RankingList = activity.RankingList.OrderByDescending(x => x.CompareValue).ToList();
            return activity;
        }

        /// <summary>At login: a progress of each activity group with objectives the gamer lacks; a new day, or the first login
        /// (a new gamer's LastLoginTime is his making), counts for ServerDailyLogin.</summary>
        public static void Login(GameWorld world, Gamer g)
        {
            bool first = g.SpecialActivityData.ProgressList.Count == 0;
            foreach (SpecialActivitySource source in world.Sources.List<SpecialActivitySource>())
            {
                foreach (IGrouping<int, Objective> group in source.ObjectiveList.GroupBy(o => o.Group))
                {
                    if (!g.SpecialActivityData.ProgressList.Any(p => p.SourceID == source.SpecialActivityID && p.Group == group.Key))
                    {
                        SpecialActivityProgress progress = new SpecialActivityProgress { SourceID = source.SpecialActivityID, Group = group.Key };
                        progress.ObjectiveList.AddRange(group.Select(o => new ProgressObjective { Code = o.Code, MaxStatus = o.MaxStatus }));
                        g.SpecialActivityData.ProgressList.Add(progress);
                    }
                }
            }
            if (first || g.CoreData.LastLoginTime.Date != DateTime.Today)
            {
                Progress(world, g, ObjectiveTriggerType.ServerDailyLogin, string.Empty, 1);
            }
        }

        /// <summary>Counts amount on each activity objective of that type (and code, when the objective names one):
        /// ObjectiveRenew for each; a group that becomes reached adds its reward to the gamer's rewards (RewardAdd), within its limits.</summary>
        public static List<Message> Progress(GameWorld world, Gamer g, ObjectiveTriggerType type, string code, int amount)
        {
            List<Message> msgs = new List<Message>();
            foreach (SpecialActivitySource source in world.Sources.List<SpecialActivitySource>())
            {
                foreach (SpecialActivityProgress progress in g.SpecialActivityData.ProgressList.Where(p => p.SourceID == source.SpecialActivityID && amount > 0))
                {
                    List<Objective> objectives = source.ObjectiveList.Where(o => o.Group == progress.Group).ToList();
                    bool reached = Reached(g, source, progress.Group);
                    for (int i = 0; i < objectives.Count && i < progress.ObjectiveList.Count; i++)
                    {
                        if (objectives[i].Type == type && (string.IsNullOrEmpty(objectives[i].Code) || objectives[i].Code == code))
                        {
                            progress.ObjectiveList[i].Status += amount;
                            Message renew = new Message { Type = (int)GameLogType.ObjectiveRenew };
                            renew.Int.Add((int)ProgressType.SpecialActivity);
                            renew.Str.Add(objectives[i].Code ?? string.Empty);
                            renew.Obj.Add(SerializationHelper.Serialize(progress));
                            msgs.Add(renew);
                        }
                    }
                    SpecialActivityGroup group = source.GetGroup(progress.Group);
                    RewardSource reward = group == null ? null : world.Sources.Get<RewardSource>(group.RewardID);
                    if (!reached && reward != null && Reached(g, source, progress.Group))
                    {
                        msgs.AddRange(QuestService.AddReward(g, reward));
                    }
                }
            }
            return msgs;
        }

        /// <summary>SpecialActivityListQuery: O0 [SpecialActivity].</summary>
        private static void QuerySpecialActivityList(Request r)
        {
            Message msg = new Message { Type = (int)GameLogType.SpecialActivityListQuery };
            msg.Obj.Add(SerializationHelper.Serialize(r.World.Sources.List<SpecialActivitySource>().Select(s => Activity(r.World, s)).ToList()));
            r.Reply(msg);
        }

        /// <summary>Args: activity ID. SpecialActivityQuery: O0 SpecialActivity.</summary>
        private static void QuerySpecialActivity(Request r)
        {
            SpecialActivitySource source = Source(r);
            if (source != null)
            {
                r.Reply(ActivityUpdate(r.World, source));
            }
        }

        private static Message ActivityUpdate(GameWorld world, SpecialActivitySource source)
        {
            Message msg = new Message { Type = (int)GameLogType.SpecialActivityQuery };
            msg.Obj.Add(SerializationHelper.Serialize(Activity(world, source)));
            return msg;
        }

        private static SpecialActivitySource Source(Request r)
        {
            SpecialActivitySource source = r.World.Sources.Get<SpecialActivitySource>(r.IntArg(0));
            if (source == null)
            {
                r.Fail(GameExceptionType.Unknown, "no activity " + r.Arg(0));
            }
            return source;
        }

        /// <summary>Args: activity ID, day (the gamer's ContinuousLoginDay, past the last group the last). Gives the day's group reward.</summary>
        private static void GetContinuousLoginReward(Request r)
        {
            SpecialActivitySource source = Source(r);
            if (source == null)
            {
                return;
            }
            int day = r.IntArg(1);
            if (day != r.Gamer.CoreData.ContinuousLoginDay || source.GroupList.Count == 0)
            {
                r.Fail(GameExceptionType.Unknown, "reward not reached");
                return;
            }
            SpecialActivityGroup group = source.GetGroup(Math.Min(day, source.GroupList.Count - 1) + 1);
            GiveReward(r, group == null ? 0 : group.RewardID, source);
        }

        /// <summary>Args: activity ID, group (-1: every reached group). Gives each reached group's reward (the pending one once, with RewardRemove alone: one reward box).</summary>
        private static void GetSpecialActivityReward(Request r)
        {
            SpecialActivitySource source = Source(r);
            if (source == null)
            {
                return;
            }
            int wanted = r.IntArg(1);
            List<SpecialActivityGroup> groups = source.GroupList.Where(g => (wanted < 0 || g.Group == wanted) && Reached(r.Gamer, source, g.Group)).ToList();
            if (groups.Count == 0)
            {
                r.Fail(GameExceptionType.Unknown, "reward not reached");
                return;
            }
            foreach (SpecialActivityGroup group in groups)
            {
                if (r.Gamer.ActivityData.RewardList.Any(x => x.RewardID == group.RewardID))
                {
                    QuestService.GetReward(r, group.RewardID, false);
                    r.Reply(ActivityUpdate(r.World, source));
                    continue;
                }
                GiveReward(r, group.RewardID, source);
            }
        }

        /// <summary>A group is reached when each of its objectives has the gamer's progress at its MaxStatus.</summary>
        private static bool Reached(Gamer gamer, SpecialActivitySource source, int group)
        {
            SpecialActivityProgress progress = gamer.SpecialActivityData.ProgressList.FirstOrDefault(p => p.SourceID == source.SpecialActivityID && p.Group == group);
            List<Objective> objectives = source.ObjectiveList.Where(o => o.Group == group).ToList();
            return progress != null && objectives.All(o => progress.ObjectiveList.Any(p => p.Status >= o.MaxStatus));
        }

        /// <summary>Gives a reward within its daily and total limits: DepositGain, RewardHistoryAdd (I0 reward ID), RewardGet (I0 reward ID), then the activity's SpecialActivityQuery.</summary>
        private static void GiveReward(Request r, int rewardID, SpecialActivitySource activity)
        {
            RewardSource source = r.World.Sources.Get<RewardSource>(rewardID);
            if (source == null)
            {
                r.Fail(GameExceptionType.Unknown, "no reward " + rewardID);
                return;
            }
            List<RewardHistory> histories = r.Gamer.ActivityData.RewardHistoryList;
            RewardHistory history = histories.FirstOrDefault(h => h.RewardID == rewardID);
            if (history != null && ((source.MaxDailyNumber > 0 && history.DailyNumber >= source.MaxDailyNumber)
                || (source.MaxTotalNumber > 0 && history.TotalNumber >= source.MaxTotalNumber)))
            {
                r.Fail(GameExceptionType.RewardTotalNumberMax);
                return;
            }
            if (history == null)
            {
                history = new RewardHistory { RewardID = rewardID };
                histories.Add(history);
            }
            history.DailyNumber++;
            history.TotalNumber++;
            ItemService.Give(r.World, r.Gamer, source.RewardValueList, source.RewardItemList, 0).ForEach(r.Reply);
            foreach (GameLogType type in new[] { GameLogType.RewardHistoryAdd, GameLogType.RewardGet })
            {
                Message msg = new Message { Type = (int)type };
                msg.Int.Add(rewardID);
                r.Reply(msg);
            }
            r.Reply(ActivityUpdate(r.World, activity));
        }

        private static List<DailyGachaData> Draws(Request r)
        {
            List<DailyGachaData> list;
            if (!r.World.DailyGachas.TryGetValue(r.Gamer.GamerID, out list))
            {
                list = new List<DailyGachaData>();
                r.World.DailyGachas.Add(r.Gamer.GamerID, list);
            }
            return list;
        }

        /// <summary>Args: activity ID. SpecialActivityQueryDailyGacha: O0 the gamer's [DailyGachaData] of that activity.</summary>
        private static void QueryActivityGacha(Request r)
        {
            int id = r.IntArg(0);
            Message msg = new Message { Type = (int)GameLogType.SpecialActivityQueryDailyGacha };
            msg.Obj.Add(SerializationHelper.Serialize(Draws(r).Where(d => d.SpecialActivityID == id).ToList()));
            r.Reply(msg);
        }

        /// <summary>Args: activity ID. One draw a day of one item of the first group's reward, to be claimed: SpecialActivityDailyGacha: O0 DailyGachaData.</summary>
        private static void DailyGacha(Request r)
        {
            SpecialActivitySource source = Source(r);
            if (source == null)
            {
                return;
            }
            List<DailyGachaData> draws = Draws(r);
            RewardSource reward = source.GroupList.Count == 0 ? null : r.World.Sources.Get<RewardSource>(source.GroupList[0].RewardID);
            if (reward == null || reward.RewardItemList.Count == 0)
            {
                r.Fail(GameExceptionType.Unknown, "activity " + source.SpecialActivityID + " has nothing to draw");
                return;
            }
            if (draws.Any(d => d.SpecialActivityID == source.SpecialActivityID && d.CreateTime.Date == DateTime.Today))
            {
                r.Fail(GameExceptionType.TimesIsMax);
                return;
            }
            draws.RemoveAll(d => d.SpecialActivityID == source.SpecialActivityID);
            DailyGachaData data = new DailyGachaData
            {
                GamerID = r.Gamer.GamerID, SpecialActivityID = source.SpecialActivityID, CreateTime = DateTime.Now, GetTime = DateTime.Now
            };
            data.RewardList.Add(reward.RewardItemList[random.Next(reward.RewardItemList.Count)]);
            draws.Add(data);
            Message msg = new Message { Type = (int)GameLogType.SpecialActivityDailyGacha };
            msg.Obj.Add(SerializationHelper.Serialize(data));
            r.Reply(msg);
        }

        /// <summary>Args: activity ID. Gives the unclaimed draw's items (DepositGain); the draw is then claimed.</summary>
        private static void GetDailyGachaReward(Request r)
        {
            int id = r.IntArg(0);
            DailyGachaData data = Draws(r).FirstOrDefault(d => d.SpecialActivityID == id && !d.HasRewarded);
            if (data == null || DateTime.Now < data.GetTime)
            {
                r.Fail(GameExceptionType.Unknown, "reward not reached");
                return;
            }
            ItemService.Give(r.World, r.Gamer, new List<GameValue>(), data.RewardList, 0).ForEach(r.Reply);
            data.RewardList.Clear();
        }
    }
}
