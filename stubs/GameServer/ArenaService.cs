/*
 * Game server stand-in, arena area. The ladder ranks every gamer who has opened the arena (1 is the
 * top) and RivalGamers other gamers that the server makes with GameWorld.CreateGamer, as it makes
 * any gamer, with their heroes set in their defence formation (group -1, the group the arena screen
 * shows), so that there is someone to rank and to challenge. A run starts with a free or a bought
 * attempt and offers RivalNumber rivals; it ends at GlobalVar.MaxArenaWinTimes wins or
 * MaxArenaLoseTimes losses, when its reward (RewardSource of type Arena, by wins) is taken.
 * Prices and limits are Calculation's and the arena screen's (HeroArenaPanel: 50 gems to refresh
 * the rivals or clear the cooldown, the clearing from VIP 3). The sources name no cooldown after a
 * challenge nor how many others the server keeps: ChallengeCooldown and RivalGamers are the
 * stand-in's own (a 30 s cooldown: the 15 challenges of the day's free runs, then the offer to buy
 * more, fit a short session). A fight's end comes from the battle area: its InformResult hands an arena
 * battle's result to FinishChallenge and sends the message it returns.
 */
using System.Runtime.CompilerServices;

namespace GameServer
{
    public static class ArenaService
    {
        public const int RivalGamers = 10;
        public const int RivalNumber = 3;
        public const int RefreshCost = 50;
        public const int CleanCooldownCost = 50;
        public const int CleanCooldownVIPLevel = 3;
        public const int DefenceGroup = -1;
        public const int LadderLength = 50;
        public static readonly TimeSpan ChallengeCooldown = TimeSpan.FromSeconds(30);

        private static readonly ConditionalWeakTable<GameWorld, List<ArenaGamerData>> ladders = new ConditionalWeakTable<GameWorld, List<ArenaGamerData>>();
        private static readonly Random random = new Random();

        public static void Register(GameServerHost host)
        {
            host.Register(ServiceID.QueryArena, r => r.Reply(Query(r.World, r.Gamer)));
            host.Register(ServiceID.QueryArenaRank, QueryRank);
            host.Register(ServiceID.ArenaStart, Start);
            host.Register(ServiceID.ArenaList, RefreshList);
            host.Register(ServiceID.HydraSoul, CleanCooldown);
            host.Register(ServiceID.ArenaChallenge, Challenge);
            host.Register(ServiceID.ArenaGetReward, GetReward);
            host.Register(ServiceID.QueryLadder, QueryLadder);
        }

        /// <summary>The ranked gamers, index = rank - 1; the first call makes the server's own rival gamers.</summary>
        public static List<ArenaGamerData> Ladder(GameWorld world)
        {
            List<ArenaGamerData> ladder;
            if (ladders.TryGetValue(world, out ladder))
            {
                return ladder;
            }
            ladder = new List<ArenaGamerData>();
            ladders.Add(world, ladder);
            for (int i = 1; i <= RivalGamers; i++)
            {
                if (world.NameTaken("Rival" + i))
                {
                    continue;
                }
                Gamer rival = world.CreateGamer(string.Empty, "Rival" + i);
                FormationGroup defence = new FormationGroup { Group = DefenceGroup, FormationID = world.Sources.List<FormationSource>().Min(f => f.FormationID) };
                for (int slot = 0; slot < rival.PvEData.HeroList.Count && slot < 3; slot++)
                {
                    defence.HeroList.Add(new FormationHero(slot) { HeroUniqueID = rival.PvEData.HeroList[slot].UniqueID, IsLeader = slot == 0 });
                }
                rival.PvEData.FormationGroupList.Add(defence);
                Entry(world, rival);
            }
            return ladder;
        }

        /// <summary>The gamer's ladder record, added at the bottom on first sight, with a fresh snapshot of its defence.</summary>
        public static ArenaGamerData Entry(GameWorld world, Gamer gamer)
        {
            List<ArenaGamerData> ladder = Ladder(world);
            ArenaGamerData entry = ladder.Find(e => e.GamerID == gamer.GamerID);
            if (entry == null)
            {
                entry = new ArenaGamerData { GamerID = gamer.GamerID, Rank = ladder.Count + 1 };
                entry.PreviousRank = entry.Rank;
                ladder.Add(entry);
            }
            List<BattleHeroInfo> heroes = HeroInfos(world, gamer, DefenceGroup);
            FormationGroup formation = gamer.PvEData.FormationGroupList.Find(g => g.Group == DefenceGroup);
            entry.BattleGamer = new BattleGamer
            {
                GamerID = gamer.GamerID, Name = gamer.Name, Level = gamer.Level, Avatar = gamer.Avatar,
                FormationID = formation == null ? 0 : formation.FormationID, HeroInfoList = heroes,
                Fighting = formation == null ? 0 : Power(gamer, formation.HeroList.Select(fh => gamer.PvEData.HeroList.Find(h => h.UniqueID == fh.HeroUniqueID)).Where(h => h != null))
            };
            return entry;
        }

        /// <summary>The heroes of one formation group as a battle reads them, at full HP.</summary>
        private static List<BattleHeroInfo> HeroInfos(GameWorld world, Gamer gamer, int group)
        {
            List<BattleHeroInfo> infos = new List<BattleHeroInfo>();
            FormationGroup formation = gamer.PvEData.FormationGroupList.Find(g => g.Group == group);
            foreach (FormationHero fh in formation == null ? new List<FormationHero>() : formation.HeroList)
            {
                Hero hero = gamer.PvEData.HeroList.Find(h => h.UniqueID == fh.HeroUniqueID);
                HeroSource source = hero == null ? null : world.Sources.Get<HeroSource>(hero.HeroID);
                if (source == null)
                {
                    continue;
                }
                MobSource mob = world.Sources.Get<MobSource>(source.MobID);
                infos.Add(new BattleHeroInfo
                {
                    LineIndex = fh.LineIndex, Column = fh.Column, MobID = source.MobID, Level = hero.Level, Rank = hero.Rank,
                    IsLeader = fh.IsLeader, EquipList = hero.EquipList, SkillList = hero.SkillList,
                    HP = mob == null ? 1 : Math.Max(1, mob.GetHP(hero.Level))
                });
            }
            return infos;
        }

        private static int Power(Gamer gamer, IEnumerable<Hero> heroes)
        {
            return heroes.Sum(h => Calculation.Instance().CalculateHeroPower(h));
        }

        private static ArenaGamerDisplay Display(GameWorld world, Guid gamerID)
        {
            Gamer gamer;
            return world.Gamers.TryGetValue(gamerID, out gamer) ? Entry(world, gamer).ToDisplay() : null;
        }

        /// <summary>ArenaQuery: I0 rank, I1 wins, I2 losses, I3 daily challenges, I4 daily buys, D0 next challenge, D1 last challenge, O0 rivals, O1 history.</summary>
        public static Message Query(GameWorld world, Gamer gamer)
        {
            ArenaGamerData entry = Entry(world, gamer);
            GamerArenaData arena = gamer.ArenaData;
            Message msg = new Message { Type = (int)GameLogType.ArenaQuery };
            msg.Int.AddRange(new[] { entry.Rank, arena.Win, arena.Lose, arena.DailyChallengeTimes, arena.DailyBuyTimes });
            msg.Dat.Add(arena.NextChallengeTime);
            msg.Dat.Add(arena.LastChallengeTime);
            msg.Obj.Add(SerializationHelper.Serialize(Rivals(world, gamer)));
            msg.Obj.Add(SerializationHelper.Serialize(entry.HistoryList));
            return msg;
        }

        private static List<ArenaGamerDisplay> Rivals(GameWorld world, Gamer gamer)
        {
            return gamer.ArenaData.OpponentList.OrderBy(o => o.Index).Select(o => Display(world, o.TargetID)).Where(d => d != null).ToList();
        }

        /// <summary>RivalNumber other ranked gamers, drawn at random.</summary>
        private static void PickRivals(GameWorld world, Gamer gamer)
        {
            List<ArenaGamerData> others = Ladder(world).Where(e => e.GamerID != gamer.GamerID).OrderBy(e => random.Next()).Take(RivalNumber).OrderBy(e => e.Rank).ToList();
            gamer.ArenaData.OpponentList = others.Select((e, i) => new ArenaOpponent { Index = i, TargetID = e.GamerID }).ToList();
        }

        /// <summary>Arg: isUsingRMB. A free attempt while the day's free ones last, else a bought one at GetArenaBuyCost; answers ArenaNew and the new state.</summary>
        private static void Start(Request r)
        {
            Gamer gamer = r.Gamer;
            GamerArenaData arena = gamer.ArenaData;
            int vip = gamer.VIPData.Level;
            if (r.Arg(0) == bool.TrueString)
            {
                int cost = Calculation.Instance().GetArenaBuyCost(arena.DailyBuyTimes);
                if (arena.DailyBuyTimes >= Calculation.Instance().GetArenaDailyBuyTimes(vip) || !Pay(r, cost))
                {
                    r.Fail(GameExceptionType.None, "arena attempts");
                    return;
                }
                arena.DailyBuyTimes++;
            }
            else if (arena.DailyChallengeTimes < Calculation.Instance().GetArenaFreeChallengeTimes(vip))
            {
                arena.DailyChallengeTimes++;
            }
            else
            {
                r.Fail(GameExceptionType.None, "arena attempts");
                return;
            }
            arena.Win = 0;
            arena.Lose = 0;
            PickRivals(r.World, gamer);
            r.Reply(new Message { Type = (int)GameLogType.ArenaNew });
            r.Reply(Query(r.World, gamer));
        }

        /// <summary>New rivals for the run, for RefreshCost gems.</summary>
        private static void RefreshList(Request r)
        {
            if (r.Gamer.ArenaData.OpponentList.Count == 0 || !Pay(r, RefreshCost))
            {
                r.Fail(GameExceptionType.None, "arena refresh");
                return;
            }
            PickRivals(r.World, r.Gamer);
            Message msg = new Message { Type = (int)GameLogType.ArenaRefreshOpponent };
            msg.Obj.Add(SerializationHelper.Serialize(Rivals(r.World, r.Gamer)));
            r.Reply(msg);
        }

        /// <summary>Ends a running cooldown, from VIP CleanCooldownVIPLevel, for CleanCooldownCost gems.</summary>
        private static void CleanCooldown(Request r)
        {
            GamerArenaData arena = r.Gamer.ArenaData;
            if (arena.NextChallengeTime <= DateTime.Now || r.Gamer.VIPData.Level < CleanCooldownVIPLevel || !Pay(r, CleanCooldownCost))
            {
                r.Fail(GameExceptionType.None, "arena cooldown");
                return;
            }
            arena.NextChallengeTime = DateTime.MinValue;
            r.Reply(new Message { Type = (int)GameLogType.ArenaCleanCooldown });
        }

        /// <summary>Args: formation group, rival index. Answers the battle: the group's heroes (group 1) against the rival's defence (group 2).</summary>
        private static void Challenge(Request r)
        {
            Gamer gamer = r.Gamer;
            GamerArenaData arena = gamer.ArenaData;
            int group = r.IntArg(0);
            ArenaOpponent opponent = arena.OpponentList.Find(o => o.Index == r.IntArg(1));
            Gamer target;
            List<BattleHeroInfo> attackers = HeroInfos(r.World, gamer, group);
            BattleSource battle = r.World.Sources.List<BattleSource>().FirstOrDefault(b => b.Name == "Arena");
            if (opponent == null || arena.HasFinished || arena.NextChallengeTime > DateTime.Now || attackers.Count == 0 || battle == null
                || !r.World.Gamers.TryGetValue(opponent.TargetID, out target))
            {
                r.Fail(GameExceptionType.None, "arena challenge");
                return;
            }
            BattleInfo info = new BattleInfo { UniqueID = Guid.NewGuid(), BattleID = battle.BattleID, Type = BattleType.Arena };
            info.Var.TargetID = target.GamerID;
            FormationGroup own = gamer.PvEData.FormationGroupList.Find(g => g.Group == group);
            info.GroupList.Add(new BattleGroupInfo { Group = 1, GamerName = gamer.Name, UsingFormationID = own.FormationID, HeroInfoList = attackers });
            BattleGamer defence = Entry(r.World, target).BattleGamer;
            info.GroupList.Add(new BattleGroupInfo { Group = 2, GamerName = target.Name, UsingFormationID = defence.FormationID, HeroInfoList = defence.HeroInfoList });
            gamer.CurrentBattleInfo = info;
            arena.LastChallengeTime = DateTime.Now;
            Message msg = new Message { Type = (int)GameLogType.ArenaChallenge };
            msg.Obj.Add(SerializationHelper.Serialize(info));
            r.Reply(msg);
        }

        /// <summary>
        /// The end of the gamer's arena battle (null when its current battle is none): a win over a
        /// rival ranked above takes the rival's rank; a win or a loss counts to the run, starts the
        /// cooldown and goes to both gamers' records. ArenaFinishChallenge: I0 rank, D0 next
        /// challenge, O0 the record, O1 an empty rival list (the run keeps its rivals).
        /// </summary>
        public static Message FinishChallenge(GameWorld world, Gamer gamer, BattleResult result)
        {
            BattleInfo info = gamer.CurrentBattleInfo;
            Gamer target;
            if (info == null || info.Type != BattleType.Arena || !world.Gamers.TryGetValue(info.Var.TargetID, out target))
            {
                return null;
            }
            gamer.CurrentBattleInfo = null;
            ArenaGamerData own = Entry(world, gamer);
            ArenaGamerData rival = Entry(world, target);
            if (result.HasWin && rival.Rank < own.Rank)
            {
                List<ArenaGamerData> ladder = Ladder(world);
                own.PreviousRank = own.Rank;
                rival.PreviousRank = rival.Rank;
                ladder[rival.Rank - 1] = own;
                ladder[own.Rank - 1] = rival;
                own.Rank = rival.PreviousRank;
                rival.Rank = own.PreviousRank;
            }
            GamerArenaData arena = gamer.ArenaData;
            if (result.HasWin)
            {
                arena.Win++;
                own.TotalWin++;
            }
            else
            {
                arena.Lose++;
            }
            arena.NextChallengeTime = DateTime.Now + ChallengeCooldown;
            ArenaChallengeHistory history = new ArenaChallengeHistory
            {
                TargetID = target.GamerID, Name = target.Name, IsChallenge = true, Rank = own.Rank, HasWin = result.HasWin, Date = DateTime.Now, Avatar = target.Avatar
            };
            own.HistoryList.Record(history, GlobalVar.MaxArenaHistoryRecordNumber);
            rival.HistoryList.Record(new ArenaChallengeHistory
            {
                TargetID = gamer.GamerID, Name = gamer.Name, IsChallenge = false, Rank = rival.Rank, HasWin = !result.HasWin, Date = DateTime.Now, Avatar = gamer.Avatar
            }, GlobalVar.MaxArenaHistoryRecordNumber);
            Message msg = new Message { Type = (int)GameLogType.ArenaFinishChallenge };
            msg.Int.Add(own.Rank);
            msg.Dat.Add(arena.NextChallengeTime);
            msg.Obj.Add(SerializationHelper.Serialize(history));
            msg.Obj.Add(SerializationHelper.Serialize(new List<ArenaGamerDisplay>()));
            return msg;
        }

        /// <summary>The finished run's reward (RewardSource Arena whose CompareValue is the wins, at most MaxArenaWinTimes); the run is cleared.</summary>
        private static void GetReward(Request r)
        {
            GamerArenaData arena = r.Gamer.ArenaData;
            int wins = Math.Min(GlobalVar.MaxArenaWinTimes, arena.Win);
            RewardSource reward = r.World.Sources.List<RewardSource>().FirstOrDefault(s => s.Type == RewardType.Arena && s.CompareValue == wins);
            if (!arena.HasFinished || reward == null)
            {
                r.Fail(GameExceptionType.None, "arena reward");
                return;
            }
            ItemService.Give(r.World, r.Gamer, reward.RewardValueList, reward.RewardItemList, 0).ForEach(r.Reply);
            arena.Win = 0;
            arena.Lose = 0;
            arena.OpponentList.Clear();
            r.Reply(new Message { Type = (int)GameLogType.ArenaFinish });
        }

        /// <summary>ArenaQueryRank: O0 the top LadderLength, O1 the gamer's own row.</summary>
        private static void QueryRank(Request r)
        {
            ArenaGamerData own = Entry(r.World, r.Gamer);
            Message msg = new Message { Type = (int)GameLogType.ArenaQueryRank };
            msg.Obj.Add(SerializationHelper.Serialize(Ladder(r.World).Take(LadderLength).Select(e => Display(r.World, e.GamerID)).Where(d => d != null).ToList()));
            msg.Obj.Add(SerializationHelper.Serialize(own.ToDisplay()));
            r.Reply(msg);
        }

        /// <summary>Arg: LadderType. Every gamer by level, power (its three strongest heroes), gems charged or gems used; O0 the top LadderLength.</summary>
        private static void QueryLadder(Request r)
        {
            LadderType type = (LadderType)r.IntArg(0);
            var rows = r.World.Gamers.Values.Select(g =>
            {
                List<Hero> strongest = g.PvEData.HeroList.OrderByDescending(h => Calculation.Instance().CalculateHeroPower(h)).Take(3).ToList();
                GamerLadderDisplay display = new GamerLadderDisplay
                {
                    GamerName = g.Name, GuildName = string.Empty, VIPLevel = g.VIPData.Level, Level = g.Level,
                    HeroList = strongest.Select(h => new HeroDisplaySimple { HeroID = h.HeroID, Level = h.Level, Rank = h.Rank }).ToList()
                };
                long value = type == LadderType.Level ? g.Level : type == LadderType.Strength ? Power(g, strongest)
                    : type == LadderType.ChargeRMB ? g.VIPData.ChargedRMB : g.VIPData.UsedRMB;
                return new { Gamer = g, Display = display, Value = value, Power = Power(g, strongest) };
            }).OrderByDescending(x => x.Value).ThenBy(x => x.Gamer.CoreData.CreatedTime).Take(LadderLength).ToList();
            Message msg = new Message();
            if (type == LadderType.Strength)
            {
                msg.Type = (int)GameLogType.LadderQuery_Strength;
                msg.Obj.Add(SerializationHelper.Serialize(rows.Select((x, i) => new StrengthLadder
                {
                    Key = x.Gamer.GamerID, Rank = i + 1, PreviousRank = i + 1, CompareValue = x.Value, Display = x.Display, Level = x.Gamer.Level
                }).ToList()));
            }
            else
            {
                msg.Type = (int)(type == LadderType.Level ? GameLogType.LadderQuery_Level
                    : type == LadderType.ChargeRMB ? GameLogType.LadderQuery_ChargeRMB : GameLogType.LadderQuery_ConsumeRMB);
                msg.Obj.Add(SerializationHelper.Serialize(rows.Select((x, i) => new LevelLadder
                {
                    Key = x.Gamer.GamerID, Rank = i + 1, PreviousRank = i + 1, CompareValue = x.Value, Display = x.Display, Fighting = x.Power
                }).ToList()));
            }
            r.Reply(msg);
        }

        /// <summary>Takes cost gems with a DepositPay; false, and nothing taken, when the gamer has fewer.</summary>
        private static bool Pay(Request r, int cost)
        {
            if (GameValueHelper.Get(r.Gamer.ValueList, GameValueType.RMB) < cost)
            {
                return false;
            }
            r.Gamer.ValueList.Change(GameValueType.RMB, -cost);
            r.Gamer.VIPData.UsedRMB += cost;
            r.Reply(BattleService.Deposit(GameLogType.DepositPay, cost, 0, new List<Item>()));
            return true;
        }
    }
}
