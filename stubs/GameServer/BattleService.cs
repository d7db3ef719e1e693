/*
 * Game server stand-in, battle and campaign area: entering a stage (its cost and limits checked,
 * the line-up and the drops of the fight sent as a BattleInfo), the result the client reports
 * (stars, history, rewards and drops given on a win), sweeps, resets and time-limited entries.
 * Paid revives cost COTK.Models.BattleConstants.REVIVE_COST gems.
 * Drops are rolled from the stage's drop lists (Chance out of 10000); a group entry rolls its
 * ItemDropGroup's list.
 */

namespace GameServer
{
    public static class BattleService
    {
        public const int ChanceBase = 10000;
        public const int ReviveCost = 50;  // COTK.Models.BattleConstants.REVIVE_COST, gems a paid revive costs
        public const int RevivalCouponID = 561;  // ItemHelper.getRevivalCoupon
        public const int RushCouponID = 551;  // ItemHelper.getRushCoupon
        private static readonly Random random = new Random();

        public static void Register(GameServerHost host)
        {
            host.Register(ServiceID.EnterCampaign, EnterCampaign);
            host.Register(ServiceID.InformResult, InformResult);
            host.Register(ServiceID.BattleRush, BattleRush);
            host.Register(ServiceID.ResetCampaign, ResetCampaign);
            host.Register(ServiceID.QueryTimeLimitCampaign, QueryTimeLimitCampaign);
        }

        /// <summary>Args: campaign ID, formation group.</summary>
        private static void EnterCampaign(Request r)
        {
            Gamer g = r.Gamer;
            CampaignSource source = r.World.Sources.Get<CampaignSource>(r.IntArg(0));
            FormationGroup group = g.PvEData.FormationGroupList.Find(f => f.Group == r.IntArg(1));
            CampaignHistory history = History(g, source == null ? 0 : source.CampaignID);
            string error = source == null ? "no stage " + r.Arg(0)
                : !CanOpen(g, source) ? "stage locked"
                : g.PvEData.Energy < source.CostEnergy ? "not enough energy"
                : source.DailyMaxNumber > 0 && history.DailyTimes >= source.DailyMaxNumber ? "no attempts left"
                : group == null || group.HeroList.Count == 0 ? "empty formation" : null;
            if (error != null)
            {
                r.Fail(GameExceptionType.ServiceNotSupported, error);
                return;
            }
            BattleInfo info = new BattleInfo { UniqueID = Guid.NewGuid(), BattleID = source.BattleID, Type = BattleType.Campaign };
            info.Var.CampaignID = source.CampaignID;
            info.Var.DailyReviveTimes = g.PvEData.DailyReviveTimes;
            info.ValueList = source.RewardList.Where(v => v.Type != GameValueType.Exp).Select(v => new GameValue { Type = v.Type, Value = v.Value }).ToList();
            info.DropList = RollDrops(r.World, source.HeroDropList.Concat(source.ItemDropList));
            info.GroupList.Add(LineUp(r.World, g, group));
            g.CurrentBattleInfo = info;
            g.PvEData.Energy -= source.CostEnergy;
            r.Reply(EnergyMessage(g));
            Message msg = new Message { Type = (int)GameLogType.CampaignEnter };
            msg.Obj.Add(SerializationHelper.Serialize(history));
            msg.Obj.Add(SerializationHelper.Serialize(info));
            r.Reply(msg);
        }

        /// <summary>
        /// ObjectTable[1]: the BattleResult of the battle last entered. Every fight counts as an
        /// attempt; a win records the stars and gives the stage's money, exp and the battle's drops.
        /// Paid revives cost ReviveCost gems each. Arena, legend, tower and guild boss results go to their areas.
        /// </summary>
        private static void InformResult(Request r)
        {
            Gamer g = r.Gamer;
            BattleResult result = r.Object<BattleResult>(1);
            BattleInfo info = g.CurrentBattleInfo;
            if (result != null && GuildService.FinishBattle(r.World, g, result))
            {
                Message boss = new Message { Type = (int)GameLogType.BattleResult };
                boss.Obj.Add(SerializationHelper.Serialize(result.HeroWikiList));
                r.Reply(boss);
                return;
            }
            if (result == null || info == null || info.UniqueID != result.BattleID)
            {
                r.Fail(GameExceptionType.ServiceNotSupported, "no such battle");
                return;
            }
            // Coupon revives use revival coupons (item 561), paid ones ReviveCost gems each and count against the day's revives.
            Item coupon = g.ItemData.ItemList.Find(i => i.ItemID == RevivalCouponID);
            int coupons = coupon == null ? 0 : Math.Min(coupon.Number, result.ReviveTimes);
            int reviveCost = Math.Min(result.RMBReviveTimes * ReviveCost, GameValueHelper.Get(g.ValueList, GameValueType.RMB));
            if (coupons > 0 || reviveCost > 0)
            {
                g.ValueList.Change(GameValueType.RMB, -reviveCost);
                List<Item> used = new List<Item>();
                if (coupons > 0)
                {
                    coupon.Number -= coupons;
                    g.ItemData.ItemList.RemoveAll(i => i.Number <= 0);
                    used.Add(new Item(coupon.ItemID, coupons) { SlotKey = coupon.SlotKey });
                }
                r.Reply(Deposit(GameLogType.DepositPay, reviveCost, 0, used));
            }
            g.PvEData.DailyReviveTimes += result.RMBReviveTimes;
            Message done = new Message { Type = (int)GameLogType.BattleResult };
            done.Obj.Add(SerializationHelper.Serialize(result.HeroWikiList));
            // Arena, legend and tower battles end in their areas (their messages first), then BattleResult.
            Message arena = info.Type == BattleType.Arena ? ArenaService.FinishChallenge(r.World, g, result) : null;
            if (arena != null)
            {
                r.Reply(arena);
                QuestService.Progress(r.World, g, ObjectiveTriggerType.FinishArenaBattle, string.Empty, 1).ForEach(r.Reply);
            }
            if (arena != null || LegendTowerService.FinishBattle(r, result))
            {
                r.Reply(done);
                return;
            }
            g.CurrentBattleInfo = null;
            CampaignSource source = r.World.Sources.Get<CampaignSource>(info.Var.CampaignID);
            if (info.Type == BattleType.Campaign && source != null)
            {
                CampaignHistory history = History(g, source.CampaignID);
                history.DailyTimes++;
                history.TotalTimes++;
                if (result.HasWin)
                {
                    history.WinTimes++;
                    history.StarLevel = Math.Max(history.StarLevel, Math.Min(3, Math.Max(1, result.StarLevel)));
                    foreach (Item drop in info.DropList.Where(d => !history.DropHistoryList.Contains(d.ItemID)))
                    {
                        history.DropHistoryList.Add(drop.ItemID);
                    }
                    ItemService.Give(r.World, g, info.ValueList, info.DropList, GameValueHelper.Get(source.RewardList, GameValueType.Exp)).ForEach(r.Reply);
                    QuestService.Progress(r.World, g, ObjectiveTriggerType.CompleteCampaign, source.CampaignID.ToString(), 1).ForEach(r.Reply);
                    QuestService.Progress(r.World, g, ObjectiveTriggerType.CompleteCampaign_Category, source.CategoryID.ToString(), 1).ForEach(r.Reply);
                }
                r.Reply(done);
                r.Reply(HistoryMessage(history));
                AddStarRewards(r, g, source);
                return;
            }
            r.Reply(done);
        }

        /// <summary>
        /// Args: campaign ID, times. A sweep needs the stage won with 3 stars, the attempts and the
        /// energy for all times; it uses one rush coupon a time while they last, else
        /// GlobalVar.AutoCampaignRMBCost gems a time. Each time gives the stage's rewards and drops.
        /// </summary>
        private static void BattleRush(Request r)
        {
            Gamer g = r.Gamer;
            CampaignSource source = r.World.Sources.Get<CampaignSource>(r.IntArg(0));
            int times = r.IntArg(1);
            CampaignHistory history = History(g, source == null ? 0 : source.CampaignID);
            Item coupon = g.ItemData.ItemList.Find(i => i.ItemID == RushCouponID);
            bool useCoupons = coupon != null && coupon.Number >= times;
            int gems = useCoupons ? 0 : GlobalVar.AutoCampaignRMBCost * times;
            string error = source == null || times <= 0 ? "no sweep"
                : history.StarLevel < 3 ? "stage not won with 3 stars"
                : source.DailyMaxNumber > 0 && history.DailyTimes + times > source.DailyMaxNumber ? "no attempts left"
                : g.PvEData.Energy < source.CostEnergy * times ? "not enough energy"
                : GameValueHelper.Get(g.ValueList, GameValueType.RMB) < gems ? "not enough gems" : null;
            if (error != null)
            {
                r.Fail(GameExceptionType.ServiceNotSupported, error);
                return;
            }
            g.PvEData.Energy -= source.CostEnergy * times;
            r.Reply(EnergyMessage(g));
            List<Item> used = new List<Item>();
            if (useCoupons)
            {
                coupon.Number -= times;
                g.ItemData.ItemList.RemoveAll(i => i.Number <= 0);
                used.Add(new Item(coupon.ItemID, times) { SlotKey = coupon.SlotKey });
            }
            g.ValueList.Change(GameValueType.RMB, -gems);
            r.Reply(Deposit(GameLogType.DepositPay, gems, 0, used));
            List<BattleInfo> battles = new List<BattleInfo>();
            for (int i = 0; i < times; i++)
            {
                BattleInfo info = new BattleInfo { UniqueID = Guid.NewGuid(), BattleID = source.BattleID, Type = BattleType.Campaign };
                info.Var.CampaignID = source.CampaignID;
                info.ValueList = source.RewardList.Where(v => v.Type != GameValueType.Exp).Select(v => new GameValue { Type = v.Type, Value = v.Value }).ToList();
                info.DropList = RollDrops(r.World, source.HeroDropList.Concat(source.ItemDropList));
                battles.Add(info);
            }
            history.DailyTimes += times;
            history.TotalTimes += times;
            ItemService.Give(r.World, g, battles.SelectMany(b => b.ValueList), battles.SelectMany(b => b.DropList),
                GameValueHelper.Get(source.RewardList, GameValueType.Exp) * times).ForEach(r.Reply);
            QuestService.Progress(r.World, g, ObjectiveTriggerType.CompleteCampaign, source.CampaignID.ToString(), times).ForEach(r.Reply);
            QuestService.Progress(r.World, g, ObjectiveTriggerType.CompleteCampaign_Category, source.CategoryID.ToString(), times).ForEach(r.Reply);
            Message msg = new Message { Type = (int)GameLogType.CampaignAuto };
            msg.Int.AddRange(new[] { source.CampaignID, times });
            msg.Obj.Add(SerializationHelper.Serialize(battles));
            r.Reply(msg);
        }

        /// <summary>Args: campaign ID. An Elite stage's attempts start over, for the gems of the next reset, while the VIP level allows resets.</summary>
        private static void ResetCampaign(Request r)
        {
            Gamer g = r.Gamer;
            CampaignSource source = r.World.Sources.Get<CampaignSource>(r.IntArg(0));
            CampaignHistory history = History(g, source == null ? 0 : source.CampaignID);
            int gems = Calculation.Instance().GetEliteCampaignResetCost(history.DailyResetTimes);
            string error = source == null || source.Type != CampaignType.Elite ? "not an elite stage"
                : history.DailyResetTimes >= Calculation.Instance().GetEliteCampaignResetTimes(g.VIPData.Level) ? "no resets left"
                : GameValueHelper.Get(g.ValueList, GameValueType.RMB) < gems ? "not enough gems" : null;
            if (error != null)
            {
                r.Fail(GameExceptionType.ServiceNotSupported, error);
                return;
            }
            g.ValueList.Change(GameValueType.RMB, -gems);
            history.DailyTimes = 0;
            history.DailyResetTimes++;
            r.Reply(Deposit(GameLogType.DepositPay, gems, 0, new List<Item>()));
            r.Reply(HistoryMessage(history));
        }

        /// <summary>
        /// The chapter's star boxes whose stars the gamer now has, not given before, become
        /// pending rewards (RewardAdd).
        /// </summary>
        private static void AddStarRewards(Request r, Gamer g, CampaignSource stage)
        {
            RewardType type = stage.Type == CampaignType.Elite ? RewardType.EliteCampaignStarReward : RewardType.NormalCampaignStarReward;
            string chapter = stage.Prefix.Split('-')[0] + "-";
            int stars = g.PvEData.CampaignHistoryList.Where(h =>
            {
                CampaignSource c = r.World.Sources.Get<CampaignSource>(h.CampaignID);
                return c != null && c.Type == stage.Type && c.Prefix.StartsWith(chapter);
            }).Sum(h => h.StarLevel);
            foreach (RewardSource box in r.World.Sources.List<RewardSource>().Where(x => x.Type == type && x.RelatedValue == stage.CategoryID && x.CompareValue <= stars))
            {
                if (g.ActivityData.RewardList.Any(x => x.RewardID == box.RewardID) || g.ActivityData.RewardHistoryList.Any(x => x.RewardID == box.RewardID))
                {
                    continue;
                }
                Reward reward = new Reward
                {
                    RewardID = box.RewardID, RewardName = box.Name, RelatedValue = box.RelatedValue,
                    RewardValueList = box.RewardValueList.ToList(), RewardItemList = box.RewardItemRewardList.Select(i => new Item(i.ItemID, i.Number)).ToList()
                };
                g.ActivityData.RewardList.Add(reward);
                g.ActivityData.RewardHistoryList.Add(new RewardHistory { RewardID = box.RewardID, DailyNumber = 1, TotalNumber = 1 });
                Message msg = new Message { Type = (int)GameLogType.RewardAdd };
                msg.Obj.Add(SerializationHelper.Serialize(reward));
                r.Reply(msg);
            }
        }


        /// <summary>
        /// The time-limited stages open today (no period list, or today allowed by it), each with
        /// today's window: StartTime and Duration in minutes, the whole day for an all-day stage.
        /// </summary>
        private static void QueryTimeLimitCampaign(Request r)
        {
            List<CampaignEntry> entries = new List<CampaignEntry>();
            foreach (CampaignSource source in r.World.Sources.List<CampaignSource>().Where(c => c.Type == CampaignType.TimeLimit))
            {
                if (source.PeriodList.Count > 0 && !PeriodHelper.AllowDate(source.PeriodList, DateTime.Today))
                {
                    continue;
                }
                DateTime start = source.IsAllDay ? DateTime.Today : DateTime.Today.AddMinutes(source.StartTime);
                entries.Add(new CampaignEntry { CampaignID = source.CampaignID, StartTime = start, EndTime = source.IsAllDay ? DateTime.Today.AddDays(1) : start.AddMinutes(source.Duration) });
            }
            Message msg = new Message { Type = (int)GameLogType.CampaignQueryEntryList };
            msg.Obj.Add(SerializationHelper.Serialize(entries));
            r.Reply(msg);
        }

        /// <summary>The gamer's history of a stage, made (and kept) on first use.</summary>
        public static CampaignHistory History(Gamer g, int campaignID)
        {
            CampaignHistory history = g.PvEData.CampaignHistoryList.Find(h => h.CampaignID == campaignID);
            if (history == null && campaignID > 0)
            {
                history = new CampaignHistory { CampaignID = campaignID };
                g.PvEData.CampaignHistoryList.Add(history);
            }
            return history ?? new CampaignHistory();
        }

        /// <summary>The stage's level and the stages it requires (won) are reached; time-limited stages also need an open entry.</summary>
        private static bool CanOpen(Gamer g, CampaignSource source)
        {
            DateTime start = DateTime.Today.AddMinutes(source.StartTime);
            bool open = source.Type != CampaignType.TimeLimit
                || ((source.PeriodList.Count == 0 || PeriodHelper.AllowDate(source.PeriodList, DateTime.Today))
                    && (source.IsAllDay || (DateTime.Now >= start && DateTime.Now < start.AddMinutes(source.Duration))));
            return open && g.CoreData.Level >= source.RequireLevel
                && source.RequireCampaignList.All(id => g.PvEData.CampaignHistoryList.Any(h => h.CampaignID == id && h.WinTimes > 0));
        }

        /// <summary>Group 1 (attackers): the formation's heroes at full HP.</summary>
        private static BattleGroupInfo LineUp(GameWorld world, Gamer g, FormationGroup group)
        {
            BattleGroupInfo info = new BattleGroupInfo { Group = 1, GamerName = g.Name, UsingFormationID = group.FormationID };
            foreach (FormationHero slot in group.HeroList)
            {
                Hero hero = g.PvEData.HeroList.Find(h => h.UniqueID == slot.HeroUniqueID);
                HeroSource source = hero == null ? null : world.Sources.Get<HeroSource>(hero.HeroID);
                MobSource mob = source == null ? null : world.Sources.Get<MobSource>(source.MobID);
                if (mob == null)
                {
                    continue;
                }
                info.HeroInfoList.Add(new BattleHeroInfo
                {
                    LineIndex = slot.LineIndex, Column = slot.Column, MobID = mob.MobID, Level = hero.Level, Rank = hero.Rank,
                    EquipList = hero.EquipList.ToList(), SkillList = hero.SkillList.ToList(), IsLeader = slot.IsLeader, HP = mob.GetHP(hero.Level)
                });
            }
            return info;
        }

        /// <summary>Each entry drops with its Chance; a group entry drops one roll of its group's list.</summary>
        public static List<Item> RollDrops(GameWorld world, IEnumerable<ItemDrop> drops)
        {
            List<Item> items = new List<Item>();
            foreach (ItemDrop drop in drops)
            {
                if (random.Next(ChanceBase) >= drop.Chance)
                {
                    continue;
                }
                if (drop.ItemDropGroupID > 0)
                {
                    ItemDropGroupSource group = world.Sources.Get<ItemDropGroupSource>(drop.ItemDropGroupID);
                    items.AddRange(group == null ? new List<Item>() : RollOne(group.DropList));
                }
                else if (drop.ItemID > 0)
                {
                    items.Add(new Item(drop.ItemID, random.Next(drop.MinNumber, Math.Max(drop.MinNumber, drop.MaxNumber) + 1)));
                }
            }
            return items;
        }

        /// <summary>One entry of a group, picked by the weights of its Chances.</summary>
        private static List<Item> RollOne(List<ItemDrop> list)
        {
            int roll = random.Next(Math.Max(1, list.Sum(d => d.Chance)));
            foreach (ItemDrop drop in list)
            {
                roll -= drop.Chance;
                if (roll < 0)
                {
                    return new List<Item> { new Item(drop.ItemID, Math.Max(1, drop.MinNumber)) };
                }
            }
            return new List<Item>();
        }

        /// <summary>DepositGain/DepositPay: I0 gems, I1 money, I2 no other value, O0 the items (totals on a gain).</summary>
        public static Message Deposit(GameLogType type, int rmb, int money, List<Item> items)
        {
            return ItemService.Deposit(type, rmb, money, GameValueType.NULL, 0, items);
        }

        public static Message EnergyMessage(Gamer g)
        {
            Message msg = new Message { Type = (int)GameLogType.GamerChangeEnergy };
            msg.Int.AddRange(new[] { g.PvEData.Energy, 0 });
            return msg;
        }

        public static Message HistoryMessage(CampaignHistory history)
        {
            Message msg = new Message { Type = (int)GameLogType.CampaignRenewHistory };
            msg.Obj.Add(SerializationHelper.Serialize(history));
            return msg;
        }
    }
}
