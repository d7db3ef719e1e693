/*
 * Game server stand-in, legend and tower area.
 * Legend: the hero wiki (the heroes the gamer has owned), entering a legend campaign (open when the
 * gamer has the legend's level and has owned its hero or one it evolves into, the campaigns it
 * requires are cleared and it is not cleared yet; its Cost is paid on entering), a campaign's chest
 * (once per clear: its RewardList and a roll of its ItemDropGroupID), reset (clears the campaigns,
 * Calculation.GetLegendResetTime(VIP) times a day) and auto-clear (the campaigns left, after one full
 * clear: one rush coupon and the Cost of each, or GlobalVar.AutoCampaignRMBCost gems each from VIP
 * GlobalVar.AutoLegendRequireVipLevel, as PopBattleLegendRushManager prices it; gives each one's
 * drops, RewardList and chest).
 * Tower: entering a difficulty picks one of the towers (TowerSource) that has it; its floors are
 * the entries of that difficulty's TowerFloorData lists and their opponents are the other gamers
 * (the gamer itself when alone), by level, with their formation (or first heroes). A floor is fought when the chest below it is opened; a floor's chest gives its
 * MoneyList money, TokenList tower tokens and a roll of its ItemDropGroupList group. Reset starts
 * over, Calculation.GetMaxTowerResetTimes(VIP) times a day.
 * FinishBattle applies a legend or tower battle's result (for the battle area's InformResult).
 */

namespace GameServer
{
    public static class LegendTowerService
    {
        public const int RushCouponID = 551;  // ItemHelper.getRushCoupon
        private static readonly Random random = new Random();

        public static void Register(GameServerHost host)
        {
            host.Register(ServiceID.QueryHeroWikiList, QueryHeroWikiList);
            host.Register(ServiceID.EnterLegend, EnterLegend);
            host.Register(ServiceID.OpenLegendCampaignChest, OpenLegendCampaignChest);
            host.Register(ServiceID.ResetLegend, ResetLegend);
            host.Register(ServiceID.AutoLegend, AutoLegend);
            host.Register(ServiceID.EnterTower_Enter, EnterTower);
            host.Register(ServiceID.EnterTower_EnterBattle, EnterTowerBattle);
            host.Register(ServiceID.OpenTowerChest, OpenTowerChest);
            host.Register(ServiceID.ResetTower, ResetTower);
        }

        private static void QueryHeroWikiList(Request r)
        {
            List<HeroWiki> wiki = r.Gamer.PvEData.WikiList;
            CYMEZO.Game.HeroHelper.RenewWiki(wiki, r.Gamer.PvEData.HeroList.Select(h => h.HeroID).ToList(), WikiStatus.Normal);
            Message msg = new Message { Type = (int)GameLogType.HeroWikiQuery };
            msg.Obj.Add(SerializationHelper.Serialize(wiki));
            r.Reply(msg);
        }

        private static LegendHistory History(Gamer gamer, int legendID, bool create)
        {
            LegendHistory history = gamer.PvEData.LegendHistoryList.Find(h => h.LegendID == legendID);
            if (history == null && create)
            {
                history = new LegendHistory { LegendID = legendID };
                gamer.PvEData.LegendHistoryList.Add(history);
            }
            return history;
        }

        private static bool LegendOpen(Request r, LegendSource legend)
        {
            if (legend == null || r.Gamer.CoreData.Level < legend.RequireLevel)
            {
                return false;
            }
            for (HeroSource hero = r.World.Sources.Get<HeroSource>(legend.RequireHeroID); hero != null; hero = r.World.Sources.Get<HeroSource>(hero.EvolveID))
            {
                if (r.Gamer.PvEData.WikiList.Exists(w => w.HeroID == hero.HeroID))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Args: legend campaign ID, formation group. Pays the Cost and answers LegendCampaignEnter.</summary>
        private static void EnterLegend(Request r)
        {
            LegendCampaignSource campaign = r.World.Sources.Get<LegendCampaignSource>(r.IntArg(0));
            LegendHistory history = campaign == null ? null : History(r.Gamer, campaign.LegendID, false);
            List<LegendCampaignHistory> cleared = history == null ? new List<LegendCampaignHistory>() : history.CampaignHistoryList;
            if (campaign == null || !LegendOpen(r, r.World.Sources.Get<LegendSource>(campaign.LegendID))
                || cleared.Exists(c => c.LegendCampaignID == campaign.LegendCampaignID)
                || !campaign.RequireCampaignList.TrueForAll(id => cleared.Exists(c => c.LegendCampaignID == id)))
            {
                r.Fail(GameExceptionType.LegendIsLocked);
                return;
            }
            if (!Pay(r, campaign.Cost))
            {
                return;
            }
            BattleInfo info = NewBattle(r, BattleType.Legend, campaign.BattleID, r.IntArg(1));
            info.Var.LegendCampaignID = campaign.LegendCampaignID;
            info.DropList = Roll(r.World, campaign.ItemDropList);
            Message msg = new Message { Type = (int)GameLogType.LegendCampaignEnter };
            msg.Obj.Add(SerializationHelper.Serialize(info));
            r.Reply(msg);
        }

        /// <summary>Arg: legend campaign ID; the campaign must be cleared and its chest still shut.</summary>
        private static void OpenLegendCampaignChest(Request r)
        {
            LegendCampaignSource campaign = r.World.Sources.Get<LegendCampaignSource>(r.IntArg(0));
            LegendHistory history = campaign == null ? null : History(r.Gamer, campaign.LegendID, false);
            LegendCampaignHistory cleared = history == null ? null : history.CampaignHistoryList.Find(c => c.LegendCampaignID == campaign.LegendCampaignID);
            if (cleared == null || cleared.HasRewarded)
            {
                r.Fail(GameExceptionType.LegendIsLocked);
                return;
            }
            cleared.HasRewarded = true;
            List<Item> items = RollGroup(r.World, campaign.ItemDropGroupID);
            ItemService.Give(r.World, r.Gamer, campaign.RewardList, items, 0).ForEach(r.Reply);
            Message msg = new Message { Type = (int)GameLogType.LegendCampaignChestOpen };
            msg.Int.Add(campaign.LegendCampaignID);
            msg.Obj.Add(SerializationHelper.Serialize(items));
            r.Reply(msg);
        }

        /// <summary>Arg: legend ID. Clears its campaigns, within the daily resets the VIP level allows.</summary>
        private static void ResetLegend(Request r)
        {
            LegendHistory history = History(r.Gamer, r.IntArg(0), true);
            if (history.DailyResetTimes >= Calculation.Instance().GetLegendResetTime(r.Gamer.VIPData.Level))
            {
                r.Fail(GameExceptionType.TimesIsMax);
                return;
            }
            history.DailyResetTimes++;
            history.CampaignHistoryList.Clear();
            history.HasRewarded = false;
            Message msg = new Message { Type = (int)GameLogType.LegendReset };
            msg.Obj.Add(SerializationHelper.Serialize(history));
            r.Reply(msg);
        }

        /// <summary>Arg: legend ID. Clears and rewards the campaigns left, priced as PopBattleLegendRushManager shows.</summary>
        private static void AutoLegend(Request r)
        {
            int legendID = r.IntArg(0);
            LegendHistory history = History(r.Gamer, legendID, false);
            List<LegendCampaignSource> left = history == null ? new List<LegendCampaignSource>()
                : r.World.Sources.List<LegendCampaignSource>().Where(c => c.LegendID == legendID
                    && !history.CampaignHistoryList.Exists(h => h.LegendCampaignID == c.LegendCampaignID)).ToList();
            if (history == null || history.FinishedCount <= 0 || left.Count == 0)
            {
                r.Fail(GameExceptionType.LegendIsLocked);
                return;
            }
            GameValue cost = new GameValue();
            List<LegendCampaignSource> priced = left.FindAll(c => c.Cost != null);
            if (priced.Count > 0)
            {
                cost.Type = priced[0].Cost.Type;
                cost.Value = priced.Where(c => c.Cost.Type == cost.Type).Sum(c => c.Cost.Value);
            }
            Item coupon = r.Gamer.ItemData.ItemList.Find(i => i.ItemID == RushCouponID);
            int rmb = left.Count * GlobalVar.AutoCampaignRMBCost;
            if (coupon != null && coupon.Number >= left.Count && Has(r.Gamer, cost))
            {
                Pay(r, cost);
                coupon.Number -= left.Count;
                Deposit(r, GameLogType.DepositPay, GameValueType.NULL, 0, new List<Item> { new Item(coupon.ItemID, left.Count) { SlotKey = coupon.SlotKey } });
                r.Gamer.ItemData.ItemList.RemoveAll(i => i.Number <= 0);
            }
            else if (r.Gamer.VIPData.Level < GlobalVar.AutoLegendRequireVipLevel)
            {
                r.Fail(GameExceptionType.NotEnoughValue, "VIP");
                return;
            }
            else if (!Pay(r, new GameValue { Type = GameValueType.RMB, Value = rmb }))
            {
                return;
            }
            List<GameValue> values = new List<GameValue>();
            List<Item> drops = new List<Item>();
            foreach (LegendCampaignSource campaign in left)
            {
                history.CampaignHistoryList.Add(new LegendCampaignHistory { LegendCampaignID = campaign.LegendCampaignID, HasRewarded = true });
                values.AddRange(campaign.RewardList);
                drops.AddRange(Roll(r.World, campaign.ItemDropList));
                drops.AddRange(RollGroup(r.World, campaign.ItemDropGroupID));
            }
            history.HasRewarded = true;
            ItemService.Give(r.World, r.Gamer, values, drops, 0).ForEach(r.Reply);
            Message msg = new Message { Type = (int)GameLogType.LegendAuto };
            msg.Int.Add(legendID);
            msg.Obj.Add(SerializationHelper.Serialize(drops));
            msg.Obj.Add(SerializationHelper.Serialize(values));
            r.Reply(msg);
        }

        /// <summary>Arg: difficulty. Starts a tower run on a tower that has that difficulty.</summary>
        private static void EnterTower(Request r)
        {
            TowerDifficulty difficulty = (TowerDifficulty)r.IntArg(0);
            List<TowerSource> towers = r.World.Sources.List<TowerSource>().FindAll(t => t.TowerDataList.Exists(d => d.Difficulty == difficulty));
            if (r.Gamer.TowerData.TowerID > 0 || towers.Count == 0)
            {
                r.Fail(GameExceptionType.TowerIsNotReady);
                return;
            }
            TowerSource tower = towers[random.Next(towers.Count)];
            GamerTowerData data = new GamerTowerData { TowerID = tower.TowerID, Difficulty = difficulty, DailyResetTimes = r.Gamer.TowerData.DailyResetTimes };
            List<Gamer> rivals = r.World.Gamers.Values.Where(g => g != r.Gamer).OrderBy(g => g.CoreData.Level).ToList();
            if (rivals.Count == 0)
            {
                rivals.Add(r.Gamer);
            }
            for (int floor = 0; floor < Floors(Floor(tower, difficulty)); floor++)
            {
                Gamer rival = rivals[floor % rivals.Count];
                data.BattleGamerList.Add(new BattleGamer
                {
                    GamerID = rival.GamerID, Name = rival.Name, Level = rival.CoreData.Level, Avatar = rival.Avatar,
                    FormationID = rival.PvEData.GroupID, HeroInfoList = Formation(r.World, rival, rival.PvEData.GroupID, true).HeroInfoList
                });
            }
            r.Gamer.TowerData = data;
            Message msg = new Message { Type = (int)GameLogType.TowerEnter };
            msg.Obj.Add(SerializationHelper.Serialize(data));
            r.Reply(msg);
        }

        private static TowerFloorData Floor(TowerSource tower, TowerDifficulty difficulty)
        {
            return tower.TowerDataList.Find(d => d.Difficulty == difficulty);
        }

        private static int Floors(TowerFloorData floor)
        {
            return Math.Max(floor.ItemDropGroupList.Count, Math.Max(floor.TokenList.Count, floor.MoneyList.Count));
        }

        private static int At(List<int> list, int floor)
        {
            return list.Count == 0 ? 0 : list[Math.Min(floor, list.Count - 1)];
        }

        /// <summary>Arg: formation group. The current floor's fight, once the chest below it is open.</summary>
        private static void EnterTowerBattle(Request r)
        {
            GamerTowerData data = r.Gamer.TowerData;
            TowerSource tower = r.World.Sources.Get<TowerSource>(data.TowerID);
            if (tower == null || data.CurrentFloor >= data.BattleGamerList.Count || data.CurrentFloor != data.CurrentRewardFloor)
            {
                r.Fail(GameExceptionType.TowerIsNotReady);
                return;
            }
            BattleInfo info = NewBattle(r, BattleType.Tower, tower.BattleID, r.IntArg(0));
            info.GroupList.Add(new BattleGroupInfo { Group = 2, GamerName = data.BattleGamerList[data.CurrentFloor].Name, HeroInfoList = data.BattleGamerList[data.CurrentFloor].HeroInfoList });
            info.Var.TowerHeroList = data.BattleHeroList;
            info.Var.Energy = data.Energy;
            Message msg = new Message { Type = (int)GameLogType.TowerBattleEnter };
            msg.Obj.Add(SerializationHelper.Serialize(info));
            r.Reply(msg);
        }

        /// <summary>The chest of the floor fought last (CurrentRewardFloor below CurrentFloor).</summary>
        private static void OpenTowerChest(Request r)
        {
            GamerTowerData data = r.Gamer.TowerData;
            TowerSource tower = r.World.Sources.Get<TowerSource>(data.TowerID);
            if (tower == null || data.CurrentRewardFloor >= data.CurrentFloor)
            {
                r.Fail(GameExceptionType.TowerIsNotReady);
                return;
            }
            TowerFloorData floor = Floor(tower, data.Difficulty);
            int f = data.CurrentRewardFloor;
            List<GameValue> values = new List<GameValue>
            {
                new GameValue { Type = GameValueType.Money, Value = At(floor.MoneyList, f) },
                new GameValue { Type = GameValueType.TowerToken, Value = At(floor.TokenList, f) }
            };
            List<Item> items = RollGroup(r.World, At(floor.ItemDropGroupList, f));
            ItemService.Give(r.World, r.Gamer, values, items, 0).ForEach(r.Reply);
            data.CurrentRewardFloor++;
            Message msg = new Message { Type = (int)GameLogType.TowerChestOpen };
            msg.Int.Add(data.CurrentRewardFloor);
            msg.Obj.Add(SerializationHelper.Serialize(items));
            msg.Obj.Add(SerializationHelper.Serialize(values));
            r.Reply(msg);
        }

        /// <summary>Ends the run, within the daily resets the VIP level allows.</summary>
        private static void ResetTower(Request r)
        {
            int times = r.Gamer.TowerData.DailyResetTimes;
            if (times >= Calculation.Instance().GetMaxTowerResetTimes(r.Gamer.VIPData.Level))
            {
                r.Fail(GameExceptionType.TimesIsMax);
                return;
            }
            r.Gamer.TowerData = new GamerTowerData { DailyResetTimes = times + 1 };
            Message msg = new Message { Type = (int)GameLogType.TowerReset };
            msg.Obj.Add(SerializationHelper.Serialize(r.Gamer.TowerData));
            r.Reply(msg);
        }

        /// <summary>
        /// The result of the gamer's current legend or tower battle (false for another kind):
        /// a legend win clears the campaign (a full clear counts in FinishedCount) and gives its
        /// drops; a tower win climbs a floor and keeps the energy and the HP of the heroes that fought
        /// (a hero that sat out keeps what he had).
        /// </summary>
        public static bool FinishBattle(Request r, BattleResult result)
        {
            BattleInfo info = r.Gamer.CurrentBattleInfo;
            if (info == null || result.BattleID != info.UniqueID || (info.Type != BattleType.Legend && info.Type != BattleType.Tower))
            {
                return false;
            }
            r.Gamer.CurrentBattleInfo = null;
            Message msg;
            if (info.Type == BattleType.Legend)
            {
                int campaignID = info.Var.LegendCampaignID;
                LegendCampaignSource campaign = r.World.Sources.Get<LegendCampaignSource>(campaignID);
                LegendHistory history = History(r.Gamer, campaign.LegendID, true);
                if (result.HasWin && !history.CampaignHistoryList.Exists(c => c.LegendCampaignID == campaignID))
                {
                    history.CampaignHistoryList.Add(new LegendCampaignHistory { LegendCampaignID = campaignID });
                    if (r.World.Sources.List<LegendCampaignSource>().TrueForAll(c => c.LegendID != campaign.LegendID
                        || history.CampaignHistoryList.Exists(h => h.LegendCampaignID == c.LegendCampaignID)))
                    {
                        history.FinishedCount++;
                    }
                    ItemService.Give(r.World, r.Gamer, new List<GameValue>(), info.DropList, 0).ForEach(r.Reply);
                    QuestService.Progress(r.World, r.Gamer, ObjectiveTriggerType.CompleteLegendCampaign, campaignID.ToString(), 1).ForEach(r.Reply);
                }
                msg = new Message { Type = (int)GameLogType.LegendCampaignFinish };
                msg.Int.Add(campaignID);
                msg.Bool.Add(result.HasWin);
                msg.Int.Add(history.FinishedCount);
            }
            else
            {
                GamerTowerData data = r.Gamer.TowerData;
                if (result.HasWin)
                {
                    data.CurrentFloor++;
                    data.BattleHeroList.RemoveAll(h => result.TowerHeroList.Exists(t => t.HeroID == h.HeroID));
                    data.BattleHeroList.AddRange(result.TowerHeroList);
                    data.Energy = result.Energy;
                }
                QuestService.Progress(r.World, r.Gamer, ObjectiveTriggerType.FinishTowerBattle, string.Empty, 1).ForEach(r.Reply);
                msg = new Message { Type = (int)GameLogType.TowerFinish };
                msg.Bool.Add(result.HasWin);
                msg.Obj.Add(SerializationHelper.Serialize(data));
            }
            r.Reply(msg);
            return true;
        }

        /// <summary>A battle of the gamer's formation group (group 1, the attacker), kept as the current battle.</summary>
        private static BattleInfo NewBattle(Request r, BattleType type, int battleID, int group)
        {
            BattleInfo info = new BattleInfo { UniqueID = Guid.NewGuid(), BattleID = battleID, Type = type };
            BattleGroupInfo attacker = Formation(r.World, r.Gamer, group, false);
            info.GroupList.Add(attacker);
            r.Gamer.CurrentBattleInfo = info;
            return info;
        }

        /// <summary>A gamer's side (group 1): the heroes of its formation group; without one, none or (a tower rival) its first heroes.</summary>
        private static BattleGroupInfo Formation(GameWorld world, Gamer gamer, int group, bool firstHeroes)
        {
            BattleGroupInfo side = new BattleGroupInfo { Group = 1, GamerName = gamer.Name };
            FormationGroup formation = gamer.PvEData.FormationGroupList.Find(f => f.Group == group);
            List<FormationHero> slots = formation != null ? formation.HeroList : !firstHeroes ? new List<FormationHero>()
                : gamer.PvEData.HeroList.Take(9).Select((h, i) => new FormationHero { HeroUniqueID = h.UniqueID, LineIndex = i % 3, Column = i / 3, IsLeader = i == 0 }).ToList();
            side.UsingFormationID = formation == null ? 0 : formation.FormationID;
            foreach (FormationHero slot in slots)
            {
                Hero hero = gamer.PvEData.HeroList.Find(h => h.UniqueID == slot.HeroUniqueID);
                HeroSource source = hero == null ? null : world.Sources.Get<HeroSource>(hero.HeroID);
                if (source != null)
                {
                    side.HeroInfoList.Add(new BattleHeroInfo
                    {
                        MobID = source.MobID, Level = hero.Level, Rank = hero.Rank, LineIndex = slot.LineIndex, Column = slot.Column,
                        IsLeader = slot.IsLeader, EquipList = hero.EquipList, SkillList = hero.SkillList, HP = -1
                    });
                }
            }
            return side;
        }

        private static List<Item> Roll(GameWorld world, List<ItemDrop> drops)
        {
            List<Item> items = new List<Item>();
            foreach (ItemDrop drop in drops)
            {
                if (random.Next(10000) >= drop.Chance)
                {
                    continue;
                }
                if (drop.ItemDropGroupID > 0)
                {
                    items.AddRange(RollGroup(world, drop.ItemDropGroupID));
                }
                else if (world.Sources.Get<ItemSource>(drop.ItemID) != null)
                {
                    items.Add(new Item(drop.ItemID, random.Next(drop.MinNumber, Math.Max(drop.MinNumber, drop.MaxNumber) + 1)));
                }
            }
            return items;
        }

        private static List<Item> RollGroup(GameWorld world, int groupID)
        {
            ItemDropGroupSource group = world.Sources.Get<ItemDropGroupSource>(groupID);
            return group == null ? new List<Item>() : Roll(world, group.DropList);
        }

        private static int Value(Gamer gamer, GameValueType type)
        {
            return type == GameValueType.Energy ? gamer.PvEData.Energy : gamer.ValueList.Where(v => v.Type == type).Sum(v => v.Value);
        }

        private static bool Has(Gamer gamer, GameValue cost)
        {
            return cost == null || cost.Value <= 0 || Value(gamer, cost.Type) >= cost.Value;
        }

        /// <summary>Pays a cost (energy or a game value) and tells the client; false after answering NotEnoughValue.</summary>
        private static bool Pay(Request r, GameValue cost)
        {
            if (!Has(r.Gamer, cost))
            {
                r.Fail(GameExceptionType.NotEnoughValue, cost.Type.ToString());
                return false;
            }
            if (cost == null || cost.Value <= 0)
            {
                return true;
            }
            if (cost.Type == GameValueType.Energy)
            {
                r.Gamer.PvEData.Energy -= cost.Value;
                Message msg = new Message { Type = (int)GameLogType.GamerChangeEnergy };
                msg.Int.Add(r.Gamer.PvEData.Energy);
                msg.Int.Add(0);
                r.Reply(msg);
                return true;
            }
            r.Gamer.ValueList.Change(cost.Type, -cost.Value);
            Deposit(r, GameLogType.DepositPay, cost.Type, cost.Value, new List<Item>());
            return true;
        }

        /// <summary>DepositGain/DepositPay: I0 gems, I1 money, I2 another value's type and I3 its amount, O0 items.</summary>
        private static void Deposit(Request r, GameLogType type, GameValueType valueType, int value, List<Item> items)
        {
            r.Reply(ItemService.Deposit(type, valueType, value, items));
        }
    }
}
