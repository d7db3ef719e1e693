/*
 * Game server stand-in, guild and guild boss area. The guilds and the join requests are kept per
 * world (Of); a member's own summary is the Gamer's GuildData. Titles: a leader and governors
 * manage (announcement, icon, requests, kick of a lower title); only the leader changes titles,
 * hands over and dissolves. Names, prices and limits are the client's own (the create popup's
 * name rule, GlobalVar, GuildHelper's like prices); the money a like costs goes to the liked
 * member's worship money. A change to another member is pushed to them when they are online.
 * Guild bosses: see the second half.
 */
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace GameServer
{
    public static class GuildService
    {
        /// <summary>One world's guilds, join requests and guild boss battles handed out.</summary>
        public sealed class State
        {
            public readonly Dictionary<Guid, Guild> Guilds = new Dictionary<Guid, Guild>();
            public readonly List<ApplyGamer> Applies = new List<ApplyGamer>();
            public readonly Dictionary<Guid, BattleInfo> Battles = new Dictionary<Guid, BattleInfo>();
        }

        private static readonly ConditionalWeakTable<GameWorld, State> states = new ConditionalWeakTable<GameWorld, State>();

        public static State Of(GameWorld world)
        {
            return states.GetOrCreateValue(world);
        }

        public static void Register(GameServerHost host)
        {
            host.Register(ServiceID.QueryGuild, r => r.Reply(GuildMessage(r.World, GuildOf(r))));
            host.Register(ServiceID.CreateGuild, CreateGuild);
            host.Register(ServiceID.QueryGuildList, QueryGuildList);
            host.Register(ServiceID.JoinGuildRequest, JoinGuildRequest);
            host.Register(ServiceID.QuitGuild, QuitGuild);
            host.Register(ServiceID.LikeGamer, r => LikeGamer(r, host));
            host.Register(ServiceID.GetLikeReward, GetLikeReward);
            host.Register(ServiceID.QueryApplyList, QueryApplyList);
            host.Register(ServiceID.Approval, r => Approval(r, host));
            host.Register(ServiceID.RefuseApply, RefuseApply);
            host.Register(ServiceID.ChangeAnnouncement, r => ChangeText(r, GameLogType.ChangeAnnouncement, (g, s) => g.Announcement = s));
            host.Register(ServiceID.ChangeGuildIcon, r => ChangeText(r, GameLogType.ChangeGuildIcon, (g, s) => g.Icon = s));
            host.Register(ServiceID.ChangeTitle, r => ChangeTitle(r, host));
            host.Register(ServiceID.Kick, r => Kick(r, host));
            host.Register(ServiceID.TransferLeader, r => TransferLeader(r, host));
            host.Register(ServiceID.Dissolve, r => Dissolve(r, host));
            RegisterBoss(host);
        }

        /// <summary>The gamer's guild, null without one.</summary>
        public static Guild GuildOf(GameWorld world, Gamer g)
        {
            Guild guild;
            Of(world).Guilds.TryGetValue(g.GuildData.GuildID, out guild);
            return guild != null && guild.Status == GuildStatus.Normal ? guild : null;
        }

        private static Guild GuildOf(Request r)
        {
            return GuildOf(r.World, r.Gamer);
        }

        /// <summary>The member entry with the member's current name, level and head.</summary>
        private static GuildGamer Member(Guild guild, Gamer g)
        {
            GuildGamer m = guild.GamerList.FirstOrDefault(x => x.GamerID == g.GamerID);
            if (m != null)
            {
                m.Name = g.Name;
                m.Level = g.Level;
                m.Icon = g.Avatar;
            }
            return m;
        }

        /// <summary>QueryGuild: O0 the guild (members refreshed), none for no guild.</summary>
        private static Message GuildMessage(GameWorld world, Guild guild)
        {
            Message msg = new Message { Type = (int)GameLogType.QueryGuild };
            if (guild != null)
            {
                foreach (GuildGamer m in guild.GamerList.ToList())
                {
                    Gamer g;
                    if (world.Gamers.TryGetValue(m.GamerID, out g))
                    {
                        Member(guild, g);
                    }
                }
                msg.Obj.Add(SerializationHelper.Serialize(guild));
            }
            return msg;
        }

        /// <summary>The gamer's guild if the title is at most the one given (Leader, Governor); else null after Fail.</summary>
        private static Guild Managed(Request r, Title most)
        {
            Guild guild = GuildOf(r);
            if (guild == null)
            {
                r.Fail(GameExceptionType.GamerNotInGuild);
                return null;
            }
            if (r.Gamer.GuildData.GuildTitle > most)
            {
                r.Fail(GameExceptionType.GuildGamerHasNoPermission);
                return null;
            }
            return guild;
        }

        /// <summary>UpdateGamerGuildData: O0 guild ID, S0 name, I0 title, D0 exit time.</summary>
        private static Message GuildDataMessage(GamerGuildData d)
        {
            Message msg = new Message { Type = (int)GameLogType.UpdateGamerGuildData };
            msg.Obj.Add(SerializationHelper.Serialize(d.GuildID));
            msg.Str.Add(d.GuildName ?? string.Empty);
            msg.Int.Add((int)d.GuildTitle);
            msg.Dat.Add(d.ExitsTime);
            return msg;
        }

        private static void SetGuild(Gamer g, Guild guild, Title title)
        {
            g.GuildData.GuildID = guild == null ? Guid.Empty : guild.GuildID;
            g.GuildData.GuildName = guild == null ? string.Empty : guild.Name;
            g.GuildData.GuildTitle = title;
            if (guild == null)
            {
                g.GuildData.ExitsTime = DateTime.Now;
            }
        }

        /// <summary>The gamer joins the guild with the title.</summary>
        public static void AddMember(Guild guild, Gamer g, Title title)
        {
            guild.GamerList.Add(new GuildGamer { GamerID = g.GamerID, Title = title, JoinTime = DateTime.Now });
            Member(guild, g);
            SetGuild(g, guild, title);
        }

        private static Gamer Target(Request r, Guild guild, out GuildGamer member)
        {
            Gamer target;
            r.World.Gamers.TryGetValue(r.GuidArg(0), out target);
            member = target == null ? null : Member(guild, target);
            if (member == null)
            {
                r.Fail(GameExceptionType.GuildHasNoTargetGamer);
            }
            return target;
        }

        /// <summary>Args: name, icon. The name rule is the create popup's; the price is GlobalVar.CreateGuildRMBValue gems.</summary>
        private static void CreateGuild(Request r)
        {
            Gamer g = r.Gamer;
            string name = r.Arg(0);
            int length = utils.TextUtil.getStringLength(name);
            if (g.GuildData.HasGuild)
            {
                r.Fail(GameExceptionType.GamerIsInGuild);
                return;
            }
            if (!Regex.IsMatch(name, "^[A-Za-z0-9_\x4e00-\x9fa5]+$") || name.Contains("\n") || length < 4 || length > 12)
            {
                r.Fail(GameExceptionType.GuildNameInvalid);
                return;
            }
            State state = Of(r.World);
            if (state.Guilds.Values.Any(x => x.Status == GuildStatus.Normal && string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase)))
            {
                r.Fail(GameExceptionType.GuildNameHasExits);
                return;
            }
            if (PlayerService.Gems(g) < GlobalVar.CreateGuildRMBValue)
            {
                r.Fail(GameExceptionType.Unknown, "not enough RMB");
                return;
            }
            g.ValueList.Change(GameValueType.RMB, -GlobalVar.CreateGuildRMBValue);
            Guild guild = new Guild
            {
                GuildID = Guid.NewGuid(), UniqueCode = (1000 + state.Guilds.Count + 1).ToString(), Name = name, Icon = r.Arg(1),
                CreateTime = DateTime.Now, Announcement = string.Empty, Toplimit = GlobalVar.ToplimitInitialValue, LeaderID = g.GamerID
            };
            state.Guilds.Add(guild.GuildID, guild);
            state.Applies.RemoveAll(a => a.GamerID == g.GamerID);
            AddMember(guild, g, Title.Leader);
            r.Reply(PlayerService.Deposit(true, GlobalVar.CreateGuildRMBValue, 0));
            Message msg = new Message { Type = (int)GameLogType.GuildCreate };
            msg.Obj.Add(SerializationHelper.Serialize(g.GuildData));
            msg.Obj.Add(SerializationHelper.Serialize(guild));
            r.Reply(msg);
        }

        /// <summary>Arg: search text; the guilds whose name holds it or whose ID is it (all for an empty text).</summary>
        private static void QueryGuildList(Request r)
        {
            string text = r.Arg(0);
            List<Guild> list = Of(r.World).Guilds.Values
                .Where(x => x.Status == GuildStatus.Normal && (x.Name.Contains(text) || x.UniqueCode == text)).ToList();
            Message msg = new Message { Type = (int)GameLogType.QueryGuildList };
            msg.Obj.Add(SerializationHelper.Serialize(list));
            r.Reply(msg);
        }

        /// <summary>Arg: guild ID. GuildJoinRequest: I0 the gamer's requests waiting.</summary>
        private static void JoinGuildRequest(Request r)
        {
            GameExceptionType error = Apply(r.World, r.Gamer, r.GuidArg(0));
            if (error != GameExceptionType.Success)
            {
                r.Fail(error);
                return;
            }
            Message msg = new Message { Type = (int)GameLogType.GuildJoinRequest };
            msg.Int.Add(Of(r.World).Applies.Count(a => a.GamerID == r.Gamer.GamerID));
            r.Reply(msg);
        }

        /// <summary>The gamer asks to join the guild (any gamer the server keeps).</summary>
        public static GameExceptionType Apply(GameWorld world, Gamer g, Guid guildID)
        {
            State state = Of(world);
            Guild guild;
            state.Guilds.TryGetValue(guildID, out guild);
            if (g.GuildData.HasGuild)
            {
                return GameExceptionType.GamerIsInGuild;
            }
            if (guild == null || guild.Status != GuildStatus.Normal)
            {
                return GameExceptionType.GuildIsNotExits;
            }
            if (guild.GamerList.Count >= GlobalVar.ToplimitInitialValue)
            {
                return GameExceptionType.GuildGamerNumberMax;
            }
            if (state.Applies.Any(a => a.GamerID == g.GamerID && a.GuildID == guild.GuildID))
            {
                return GameExceptionType.GuildAlreadyHasGamerApply;
            }
            state.Applies.Add(new ApplyGamer { GamerID = g.GamerID, Icon = g.Avatar, Name = g.Name, Level = g.Level, GuildID = guild.GuildID, RequestTime = DateTime.Now });
            return GameExceptionType.Success;
        }

        /// <summary>The gamer leaves: out of the member list, the summary cleared. A leader cannot leave. QuitGuild: D0 the exit time.</summary>
        private static void QuitGuild(Request r)
        {
            Gamer g = r.Gamer;
            Guild guild = GuildOf(r);
            if (!g.GuildData.HasGuild)
            {
                r.Fail(GameExceptionType.GamerNotInGuild);
                return;
            }
            if (g.GuildData.GuildTitle == Title.Leader)
            {
                r.Fail(GameExceptionType.GuildGamerIsLeader);
                return;
            }
            if (guild != null)
            {
                guild.GamerList.RemoveAll(m => m.GamerID == g.GamerID);
            }
            SetGuild(g, null, Title.Unknown);
            Message msg = new Message { Type = (int)GameLogType.QuitGuild };
            msg.Dat.Add(g.GuildData.ExitsTime);
            r.Reply(msg);
        }

        /// <summary>Args: member, LikeType. LikeGuildGamer: O0 member, I0 likes left today.</summary>
        private static void LikeGamer(Request r, GameServerHost host)
        {
            Gamer g = r.Gamer;
            Gamer target;
            r.World.Gamers.TryGetValue(r.GuidArg(0), out target);
            LikeType type = (LikeType)r.IntArg(1);
            GameExceptionType error = Like(host, g, target, type);
            if (error != GameExceptionType.Success)
            {
                r.Fail(error);
                return;
            }
            int energy = GuildHelper.GetLikeEnergy(type);
            r.Reply(PlayerService.Deposit(true, 0, GuildHelper.GetLikeCost(type)));
            Message changed = new Message { Type = (int)GameLogType.GamerChangeEnergy };
            changed.Int.AddRange(new[] { g.PvEData.Energy, energy });
            r.Reply(changed);
            Message msg = new Message { Type = (int)GameLogType.LikeGuildGamer };
            msg.Obj.Add(SerializationHelper.Serialize(target.GamerID));
            msg.Int.Add(GlobalVar.DailyMaxLikeTimes - g.GuildData.DailyLikeList.Count);
            r.Reply(msg);
        }

        /// <summary>
        /// g worships a member of the same guild at least GuildLikeRequireLevelBase levels above: pays
        /// GuildHelper.GetLikeCost money, gains GetLikeEnergy energy; the member's worship money grows by
        /// the price (UpdateGuildGamer pushed: I0 the money added, I1 times worshipped today).
        /// </summary>
        public static GameExceptionType Like(GameServerHost host, Gamer g, Gamer target, LikeType type)
        {
            Guild guild = GuildOf(host.World, g);
            GuildGamer member = guild == null || target == null ? null : Member(guild, target);
            int cost = GuildHelper.GetLikeCost(type);
            GameExceptionType error = guild == null ? GameExceptionType.GamerNotInGuild
                : member == null ? GameExceptionType.GuildHasNoTargetGamer
                : target == g ? GameExceptionType.CannotLikeYourSelf
                : g.GuildData.DailyLikeList.Contains(target.GamerID) ? GameExceptionType.GuildTargetInLikeList
                : !g.GuildData.CanLike ? GameExceptionType.GuildLikeTimesIsMax
                : g.Level > target.Level - GlobalVar.GuildLikeRequireLevelBase ? GameExceptionType.GuildGamerLevelIsTooLow
                : GameValueHelper.Get(g.ValueList, GameValueType.Money) < cost ? GameExceptionType.Unknown
                : GameExceptionType.Success;
            if (error != GameExceptionType.Success)
            {
                return error;
            }
            g.ValueList.Change(GameValueType.Money, -cost);
            g.GuildData.DailyLikeList.Add(target.GamerID);
            g.PvEData.Energy += GuildHelper.GetLikeEnergy(type);
            target.GuildData.TotalMoney += cost;
            member.DailyBeLikeTimes++;
            Message liked = new Message { Type = (int)GameLogType.UpdateGuildGamer };
            liked.Int.AddRange(new[] { cost, member.DailyBeLikeTimes });
            host.Push(target, liked);
            return GameExceptionType.Success;
        }

        /// <summary>The worship money collected so far, paid out. GetLikeReward: I0 the money.</summary>
        private static void GetLikeReward(Request r)
        {
            Gamer g = r.Gamer;
            int money = g.GuildData.TotalMoney;
            if (money <= 0)
            {
                r.Fail(GameExceptionType.GuildNoLikeMoney);
                return;
            }
            g.GuildData.TotalMoney = 0;
            r.Reply(ItemService.Gain(g, GameValueType.Money, money, new List<Item>()));
            Message msg = new Message { Type = (int)GameLogType.GetLikeReward };
            msg.Int.Add(money);
            r.Reply(msg);
        }

        private static List<ApplyGamer> AppliesOf(Request r, Guild guild)
        {
            return guild == null || r.Gamer.GuildData.GuildTitle > Title.Governor ? new List<ApplyGamer>()
                : Of(r.World).Applies.Where(a => a.GuildID == guild.GuildID).ToList();
        }

        /// <summary>QueryApplyList: O0 the requests to the guild (none for a gamer who does not manage one).</summary>
        private static void QueryApplyList(Request r)
        {
            Message msg = new Message { Type = (int)GameLogType.QueryApplyList };
            msg.Obj.Add(SerializationHelper.Serialize(AppliesOf(r, GuildOf(r))));
            r.Reply(msg);
        }

        /// <summary>Arg: the gamer who asked. ApprovalJoinGuild: O0 the new member, O1 the requests left.</summary>
        private static void Approval(Request r, GameServerHost host)
        {
            Guild guild = Managed(r, Title.Governor);
            if (guild == null)
            {
                return;
            }
            State state = Of(r.World);
            ApplyGamer apply = state.Applies.FirstOrDefault(a => a.GamerID == r.GuidArg(0) && a.GuildID == guild.GuildID);
            Gamer target = apply == null ? null : r.World.Gamers[apply.GamerID];
            if (target == null || target.GuildData.HasGuild)
            {
                state.Applies.Remove(apply);
                r.Fail(target == null ? GameExceptionType.GuildGamerApplyExpired : GameExceptionType.GamerIsInGuild);
                return;
            }
            if (guild.GamerList.Count >= GlobalVar.ToplimitInitialValue)
            {
                r.Fail(GameExceptionType.GuildGamerNumberMax);
                return;
            }
            state.Applies.RemoveAll(a => a.GamerID == target.GamerID);
            AddMember(guild, target, Title.Normal);
            Message msg = new Message { Type = (int)GameLogType.ApprovalJoinGuild };
            msg.Obj.Add(SerializationHelper.Serialize(Member(guild, target)));
            msg.Obj.Add(SerializationHelper.Serialize(AppliesOf(r, guild)));
            r.Reply(msg);
            host.Push(target, GuildDataMessage(target.GuildData));
        }

        /// <summary>Arg: the gamer who asked. RefuseApply: I0 the refuser's own requests waiting, O0 the requests left.</summary>
        private static void RefuseApply(Request r)
        {
            Guild guild = Managed(r, Title.Governor);
            if (guild == null)
            {
                return;
            }
            State state = Of(r.World);
            if (state.Applies.RemoveAll(a => a.GamerID == r.GuidArg(0) && a.GuildID == guild.GuildID) == 0)
            {
                r.Fail(GameExceptionType.GuildGamerApplyExpired);
                return;
            }
            Message msg = new Message { Type = (int)GameLogType.RefuseApply };
            msg.Int.Add(state.Applies.Count(a => a.GamerID == r.Gamer.GamerID));
            msg.Obj.Add(SerializationHelper.Serialize(AppliesOf(r, guild)));
            r.Reply(msg);
        }

        /// <summary>Arg: the text (announcement or icon) a leader or governor sets. Reply: S0 the text.</summary>
        private static void ChangeText(Request r, GameLogType type, Action<Guild, string> set)
        {
            Guild guild = Managed(r, Title.Governor);
            if (guild == null)
            {
                return;
            }
            set(guild, r.Arg(0));
            Message msg = new Message { Type = (int)type };
            msg.Str.Add(r.Arg(0));
            r.Reply(msg);
        }

        /// <summary>Args: member, title (Governor or Normal); the leader's. ChangeTitle: O0 member, I0 title.</summary>
        private static void ChangeTitle(Request r, GameServerHost host)
        {
            Guild guild = Managed(r, Title.Leader);
            GuildGamer member = null;
            Gamer target = guild == null ? null : Target(r, guild, out member);
            if (target == null || member == null)
            {
                return;
            }
            Title title = (Title)r.IntArg(1);
            if (target == r.Gamer || (title != Title.Governor && title != Title.Normal))
            {
                r.Fail(GameExceptionType.GuildGamerHasNoPermission);
                return;
            }
            member.Title = title;
            target.GuildData.GuildTitle = title;
            Message msg = new Message { Type = (int)GameLogType.ChangeTitle };
            msg.Obj.Add(SerializationHelper.Serialize(target.GamerID));
            msg.Int.Add((int)title);
            r.Reply(msg);
            host.Push(target, GuildDataMessage(target.GuildData));
        }

        /// <summary>Arg: a member of a lower title than the kicker's. Kick: O0 the member.</summary>
        private static void Kick(Request r, GameServerHost host)
        {
            Guild guild = Managed(r, Title.Governor);
            GuildGamer member = null;
            Gamer target = guild == null ? null : Target(r, guild, out member);
            if (target == null || member == null)
            {
                return;
            }
            if (member.Title <= r.Gamer.GuildData.GuildTitle)
            {
                r.Fail(GameExceptionType.GuildGamerHasNoPermission);
                return;
            }
            guild.GamerList.Remove(member);
            SetGuild(target, null, Title.Unknown);
            Message msg = new Message { Type = (int)GameLogType.Kick };
            msg.Obj.Add(SerializationHelper.Serialize(target.GamerID));
            r.Reply(msg);
            host.Push(target, GuildDataMessage(target.GuildData));
        }

        /// <summary>Arg: the member who becomes leader; the old leader becomes Normal. TransferLeader: O0 the member.</summary>
        private static void TransferLeader(Request r, GameServerHost host)
        {
            Guild guild = Managed(r, Title.Leader);
            GuildGamer member = null;
            Gamer target = guild == null ? null : Target(r, guild, out member);
            if (target == null || member == null)
            {
                return;
            }
            if (target == r.Gamer)
            {
                r.Fail(GameExceptionType.GuildGamerIsLeader);
                return;
            }
            Member(guild, r.Gamer).Title = Title.Normal;
            r.Gamer.GuildData.GuildTitle = Title.Normal;
            member.Title = Title.Leader;
            target.GuildData.GuildTitle = Title.Leader;
            guild.LeaderID = target.GamerID;
            Message msg = new Message { Type = (int)GameLogType.TransferLeader };
            msg.Obj.Add(SerializationHelper.Serialize(target.GamerID));
            r.Reply(msg);
            host.Push(target, GuildDataMessage(target.GuildData));
        }

        /// <summary>The leader ends the guild: every member is out, the requests dropped. Dissolve: O0 the leader's summary.</summary>
        private static void Dissolve(Request r, GameServerHost host)
        {
            Guild guild = Managed(r, Title.Leader);
            if (guild == null)
            {
                return;
            }
            guild.Status = GuildStatus.Dissolve;
            Of(r.World).Applies.RemoveAll(a => a.GuildID == guild.GuildID);
            foreach (GuildGamer m in guild.GamerList)
            {
                Gamer g;
                if (r.World.Gamers.TryGetValue(m.GamerID, out g))
                {
                    SetGuild(g, null, Title.Unknown);
                    if (g != r.Gamer)
                    {
                        host.Push(g, GuildDataMessage(g.GuildData));
                    }
                }
            }
            guild.GamerList.Clear();
            Message msg = new Message { Type = (int)GameLogType.Dissolve };
            msg.Obj.Add(SerializationHelper.Serialize(r.Gamer.GuildData));
            r.Reply(msg);
        }

        // ---------- guild bosses ----------
        // A member starts a boss (GuildBossDailyFreeTimes a day free, then its cost curve at the level the
        // client shows: that of the first dead boss of the kind, else 1) with its HP curve's HP. Members
        // fight it (EnterGuildBossBattle, then the battle's result through FinishBattle) until its HP is
        // gone; a fight's damage adds to the fighter's challenge record, and a fighter waits
        // ChallengeCooldown before the next fight (paid off with GuildBossCleanCooldownCostSelf gems).
        // A cheer (CheerCostValue x level money) gives the next fight the boss's cheer buffs. When the
        // boss dies each fighter gets the general drops of its reward tier (the highest RewardLevel
        // up to the boss level), the most damage also the special drops, kept until collected.

        /// <summary>Seconds between two fights of one member; the sources name none, so it is the server's setting.</summary>
        public static int ChallengeCooldown = 600;

        private static readonly Random random = new Random();

        private static void RegisterBoss(GameServerHost host)
        {
            host.Register(ServiceID.GuildBoss_Query, BossQuery);
            host.Register(ServiceID.GuildBoss_QueryReward, r => BossList(r, GameLogType.GuildBossRewardListQuery, b => b.IsDead && Challenger(b, r.Gamer, false) != null && Challenger(b, r.Gamer, false).RewardList.Count > 0));
            host.Register(ServiceID.GuildBoss_QueryAssist, r => BossList(r, GameLogType.GuildBossAssistListQuery, b => b.IsAssistable));
            host.Register(ServiceID.GuildBoss_QueryDamageRankList, DamageRank);
            host.Register(ServiceID.GuildBoss_Start, StartBoss);
            host.Register(ServiceID.GuildBoss_Cheer, Cheer);
            host.Register(ServiceID.GuildBoss_CleanCooldown, CleanCooldown);
            host.Register(ServiceID.GuildBoss_EnterBattle, EnterBattle);
            host.Register(ServiceID.GuildBoss_GetReward, r => GetReward(r, b => b.UniqueID == r.GuidArg(0)));
            host.Register(ServiceID.GuildBoss_RecieveAll, r => GetReward(r, b => true));
        }

        private static GuildBossChallenger Challenger(GuildBoss boss, Gamer g, bool add)
        {
            GuildBossChallenger c = boss.ChallengeList.FirstOrDefault(x => x.GamerID == g.GamerID);
            if (c == null && add)
            {
                c = new GuildBossChallenger { GamerID = g.GamerID };
                boss.ChallengeList.Add(c);
            }
            return c;
        }

        private static string NameOf(GameWorld world, Guid id)
        {
            Gamer g;
            return world.Gamers.TryGetValue(id, out g) ? g.Name : string.Empty;
        }

        /// <summary>The boss as the gamer sees it (NextChallengerTime is the gamer's own).</summary>
        private static GuildBossDisplay Display(GameWorld world, GuildBoss b, Gamer g)
        {
            GuildBossChallenger c = Challenger(b, g, false);
            return new GuildBossDisplay
            {
                UniqueID = b.UniqueID, BossID = b.BossID, StartGamerID = b.StartGamerID, StartGamerName = NameOf(world, b.StartGamerID), Level = b.Level,
                CurrentHP = b.CurrentHP, UnlockTime = b.UnlockTime, LastChallengerID = b.LastChallengerID, LastChallengerName = NameOf(world, b.LastChallengerID),
                NextChallengerTime = c == null ? DateTime.MinValue : c.NextChallengeTime, CreateTime = b.CreateTime, IsNew = b.IsNew
            };
        }

        private static List<GuildBossDisplay> Displays(Request r, Func<GuildBoss, bool> which)
        {
            Guild guild = GuildOf(r);
            return guild == null ? new List<GuildBossDisplay>() : guild.BossList.Where(which).Select(b => Display(r.World, b, r.Gamer)).ToList();
        }

        /// <summary>GuildBossQuery: O0 the guild's bosses, O1 the kinds that can be started (none alive).</summary>
        private static void BossQuery(Request r)
        {
            Guild guild = GuildOf(r);
            List<int> startable = guild == null ? new List<int>()
                : r.World.Sources.List<GuildBossSource>().Select(s => s.GuildBossID).Where(id => !guild.BossList.Any(b => b.BossID == id && !b.IsDead)).ToList();
            Message msg = new Message { Type = (int)GameLogType.GuildBossQuery };
            msg.Obj.Add(SerializationHelper.Serialize(Displays(r, b => true)));
            msg.Obj.Add(SerializationHelper.Serialize(startable));
            r.Reply(msg);
        }

        private static void BossList(Request r, GameLogType type, Func<GuildBoss, bool> which)
        {
            Message msg = new Message { Type = (int)type };
            msg.Obj.Add(SerializationHelper.Serialize(Displays(r, which)));
            r.Reply(msg);
        }

        /// <summary>The guild's boss of the fight ID in Arg(0); null after Fail.</summary>
        private static GuildBoss Boss(Request r)
        {
            Guild guild = GuildOf(r);
            GuildBoss boss = guild == null ? null : guild.BossList.FirstOrDefault(b => b.UniqueID == r.GuidArg(0));
            if (boss == null)
            {
                r.Fail(guild == null ? GameExceptionType.GamerNotInGuild : GameExceptionType.GuildBossCannotChallenge);
            }
            return boss;
        }

        /// <summary>GuildBossDamageListQuery: O0 the fighters, most damage first, each with the boss's level (the rank's level and its HP scale).</summary>
        private static void DamageRank(Request r)
        {
            GuildBoss boss = Boss(r);
            if (boss == null)
            {
                return;
            }
            List<GuildBossChallengerDisplay> list = boss.ChallengeList.OrderByDescending(c => c.TotalDamage).Select(c => new GuildBossChallengerDisplay
            {
                GamerID = c.GamerID, GamerName = NameOf(r.World, c.GamerID), TotalDamage = c.TotalDamage, Level = boss.Level
            }).ToList();
            Message msg = new Message { Type = (int)GameLogType.GuildBossDamageListQuery };
            msg.Obj.Add(SerializationHelper.Serialize(list));
            r.Reply(msg);
        }

        /// <summary>Takes value of type; the Deposit message, or null (after Fail) when the gamer has less.</summary>
        private static Message Pay(Request r, GameValueType type, int value)
        {
            if (GameValueHelper.Get(r.Gamer.ValueList, type) < value)
            {
                r.Fail(GameExceptionType.Unknown, "not enough " + type);
                return null;
            }
            r.Gamer.ValueList.Change(type, -value);
            if (type == GameValueType.RMB || type == GameValueType.Money)
            {
                return PlayerService.Deposit(true, type == GameValueType.RMB ? value : 0, type == GameValueType.Money ? value : 0);
            }
            Message msg = PlayerService.Deposit(true, 0, 0);
            msg.Int[2] = (int)type;
            msg.Int[3] = value;
            return msg;
        }

        /// <summary>Arg: boss kind. GuildBossStart: O0 the boss, I0 today's starts.</summary>
        private static void StartBoss(Request r)
        {
            Gamer g = r.Gamer;
            Guild guild = GuildOf(r);
            GuildBossSource source = r.World.Sources.Get<GuildBossSource>(r.IntArg(0));
            if (guild == null || source == null)
            {
                r.Fail(guild == null ? GameExceptionType.GamerNotInGuild : GameExceptionType.GuildBossCannotChallenge);
                return;
            }
            if (guild.BossList.Any(b => b.BossID == source.GuildBossID && !b.IsDead))
            {
                r.Fail(GameExceptionType.GuildBossIsNotDead);
                return;
            }
            GuildBoss last = guild.BossList.FirstOrDefault(b => b.BossID == source.GuildBossID);
            int level = last == null ? 1 : last.Level;
            if (g.GuildData.DailyStartBossTimes >= GlobalVar.GuildBossDailyFreeTimes)
            {
                Message paid = Pay(r, source.CostType, source.CostCurveValue.GetCurveValue(level, source.MaxLevel));
                if (paid == null)
                {
                    return;
                }
                r.Reply(paid);
            }
            g.GuildData.DailyStartBossTimes++;
            GuildBoss boss = new GuildBoss
            {
                UniqueID = Guid.NewGuid(), BossID = source.GuildBossID, StartGamerID = g.GamerID, Level = level,
                CurrentHP = source.HPCurve.GetCurveValue(level, source.MaxLevel), CreateTime = DateTime.Now, UnlockTime = DateTime.Now
            };
            guild.BossList.Add(boss);
            Message msg = new Message { Type = (int)GameLogType.GuildBossStart };
            msg.Obj.Add(SerializationHelper.Serialize(Display(r.World, boss, g)));
            msg.Int.Add(g.GuildData.DailyStartBossTimes);
            r.Reply(msg);
        }

        /// <summary>Arg: fight ID. GuildBossCheer: B0 the cheer is bought (no other until the next fight).</summary>
        private static void Cheer(Request r)
        {
            GuildBoss boss = Boss(r);
            if (boss == null)
            {
                return;
            }
            if (boss.IsDead || r.Gamer.GuildData.DisableCheer)
            {
                r.Fail(boss.IsDead ? GameExceptionType.GuildBossIsDead : GameExceptionType.Unknown, "cheered already");
                return;
            }
            Message paid = Pay(r, GameValueType.Money, r.World.Sources.Get<GuildBossSource>(boss.BossID).CheerCostValue * boss.Level);
            if (paid == null)
            {
                return;
            }
            r.Gamer.GuildData.DisableCheer = true;
            r.Reply(paid);
            Message msg = new Message { Type = (int)GameLogType.GuildBossCheer };
            msg.Bool.Add(true);
            r.Reply(msg);
        }

        /// <summary>Arg: fight ID. The gamer's wait ends for GuildBossCleanCooldownCostSelf gems. GuildBossCleanCooldown: O0 the fight ID.</summary>
        private static void CleanCooldown(Request r)
        {
            GuildBoss boss = Boss(r);
            GuildBossChallenger c = boss == null ? null : Challenger(boss, r.Gamer, false);
            if (boss == null)
            {
                return;
            }
            if (c == null || c.NextChallengeTime <= DateTime.Now)
            {
                r.Fail(GameExceptionType.Unknown, "no cooldown");
                return;
            }
            Message paid = Pay(r, GameValueType.RMB, GlobalVar.GuildBossCleanCooldownCostSelf);
            if (paid == null)
            {
                return;
            }
            c.NextChallengeTime = DateTime.MinValue;
            r.Reply(paid);
            Message msg = new Message { Type = (int)GameLogType.GuildBossCleanCooldown };
            msg.Obj.Add(SerializationHelper.Serialize(boss.UniqueID));
            r.Reply(msg);
        }

        /// <summary>
        /// Args: fight ID, formation group. EnterGuildBossBattle: O0 the battle (the boss's battle, its HP, the
        /// cheer, the gamer's line-up as group 1 with HP -1: not set, as at full), B0 the cheer flag (used up).
        /// </summary>
        private static void EnterBattle(Request r)
        {
            Gamer g = r.Gamer;
            GuildBoss boss = Boss(r);
            if (boss == null)
            {
                return;
            }
            GuildBossChallenger c = Challenger(boss, g, false);
            GameExceptionType error = boss.IsDead ? GameExceptionType.GuildBossIsDead
                : boss.UnlockTime > DateTime.Now ? GameExceptionType.GuildBossIsLocked
                : c != null && c.NextChallengeTime > DateTime.Now ? GameExceptionType.GuildBossChallengeInCooldown
                : GameExceptionType.Success;
            if (error != GameExceptionType.Success)
            {
                r.Fail(error);
                return;
            }
            BattleInfo battle = new BattleInfo { UniqueID = Guid.NewGuid(), BattleID = r.World.Sources.Get<GuildBossSource>(boss.BossID).BattleID, Type = BattleType.GuildBoss };
            battle.Var.GuildBossID = boss.UniqueID;
            battle.Var.BossID = boss.BossID;
            battle.Var.CurrentHP = boss.CurrentHP;
            battle.Var.GuildBossEnableCheer = g.GuildData.DisableCheer;
            int group = r.IntArg(1);
            FormationGroup formation = g.PvEData.FormationGroupList.FirstOrDefault(f => f.Group == group);
            BattleGroupInfo attackers = new BattleGroupInfo { Group = 1, GamerName = g.Name, UsingFormationID = formation == null ? 0 : formation.FormationID };
            foreach (FormationHero fh in formation == null ? new List<FormationHero>() : formation.HeroList)
            {
                Hero hero = g.PvEData.HeroList.FirstOrDefault(h => h.UniqueID == fh.HeroUniqueID);
                HeroSource source = hero == null ? null : r.World.Sources.Get<HeroSource>(hero.HeroID);
                if (source != null)
                {
                    attackers.HeroInfoList.Add(new BattleHeroInfo
                    {
                        LineIndex = fh.LineIndex, Column = fh.Column, MobID = source.MobID, Level = hero.Level, SkillList = hero.SkillList, IsLeader = fh.IsLeader, HP = -1
                    });
                }
            }
            battle.GroupList.Add(attackers);
            g.GuildData.DisableCheer = false;
            Of(r.World).Battles[battle.UniqueID] = battle;
            Message msg = new Message { Type = (int)GameLogType.EnterGuildBossBattle };
            msg.Obj.Add(SerializationHelper.Serialize(battle));
            msg.Bool.Add(false);
            r.Reply(msg);
        }

        /// <summary>
        /// The result of a guild boss fight handed out by EnterGuildBossBattle (for the battle area's
        /// InformResult); false for another battle. The boss keeps GuildBossRestHP; the fighter's damage
        /// and count grow and the wait begins. A boss that dies leaves its rewards to its fighters.
        /// </summary>
        public static bool FinishBattle(GameWorld world, Gamer g, BattleResult result)
        {
            State state = Of(world);
            BattleInfo battle;
            if (!state.Battles.TryGetValue(result.BattleID, out battle))
            {
                return false;
            }
            state.Battles.Remove(result.BattleID);
            Guild guild = GuildOf(world, g);
            GuildBoss boss = guild == null ? null : guild.BossList.FirstOrDefault(b => b.UniqueID == battle.Var.GuildBossID);
            if (boss == null || boss.IsDead)
            {
                return true;
            }
            int rest = Math.Max(0, Math.Min(boss.CurrentHP, result.GuildBossRestHP));
            GuildBossChallenger c = Challenger(boss, g, true);
            c.ChallengeTimes++;
            c.TotalDamage += boss.CurrentHP - rest;
            c.NextChallengeTime = DateTime.Now.AddSeconds(ChallengeCooldown);
            boss.CurrentHP = rest;
            boss.LastChallengerID = g.GamerID;
            if (boss.IsDead)
            {
                GuildBossRewardData tier = world.Sources.Get<GuildBossSource>(boss.BossID).GuildBossRewardDataList.Where(t => t.RewardLevel <= boss.Level).OrderBy(t => t.RewardLevel).LastOrDefault();
                GuildBossChallenger best = boss.ChallengeList.OrderByDescending(x => x.TotalDamage).First();
                foreach (GuildBossChallenger x in tier == null ? new List<GuildBossChallenger>() : boss.ChallengeList)
                {
                    Drop(world, tier.GeneralItemDropGroupID, x.RewardList);
                    if (x == best)
                    {
                        Drop(world, tier.SpecialItemDropGroupID, x.RewardList);
                    }
                }
            }
            return true;
        }

        /// <summary>Each drop of the group by its chance in 10000, a drop naming a group from that group.</summary>
        private static void Drop(GameWorld world, int groupID, List<Item> items)
        {
            ItemDropGroupSource group = world.Sources.Get<ItemDropGroupSource>(groupID);
            foreach (ItemDrop drop in group == null ? new List<ItemDrop>() : group.DropList)
            {
                if (random.Next(10000) >= drop.Chance)
                {
                    continue;
                }
                if (drop.ItemDropGroupID > 0)
                {
                    Drop(world, drop.ItemDropGroupID, items);
                }
                else
                {
                    items.Add(new Item(drop.ItemID, random.Next(Math.Max(1, drop.MinNumber), Math.Max(1, drop.MaxNumber) + 1)));
                }
            }
        }

        /// <summary>
        /// The rewards of the dead bosses chosen (one by fight ID, or all) go to the bag. DepositGain with the
        /// bag's changed stacks, then GetBossReward: O0 the items, O1 the bosses collected.
        /// </summary>
        private static void GetReward(Request r, Func<GuildBoss, bool> which)
        {
            Gamer g = r.Gamer;
            Guild guild = GuildOf(r);
            List<GuildBoss> bosses = guild == null ? new List<GuildBoss>()
                : guild.BossList.Where(b => b.IsDead && which(b) && Challenger(b, g, false) != null && Challenger(b, g, false).RewardList.Count > 0).ToList();
            if (bosses.Count == 0)
            {
                r.Fail(GameExceptionType.GuildBossHasNoChallenger);
                return;
            }
            List<Item> items = new List<Item>();
            foreach (GuildBoss boss in bosses)
            {
                GuildBossChallenger c = Challenger(boss, g, false);
                items.AddRange(c.RewardList);
                c.RewardList.Clear();
            }
            ItemService.Give(r.World, g, new List<GameValue>(), items, 0).ForEach(r.Reply);
            Message msg = new Message { Type = (int)GameLogType.GetBossReward };
            msg.Obj.Add(SerializationHelper.Serialize(items));
            msg.Obj.Add(SerializationHelper.Serialize(bosses.Select(b => b.UniqueID).ToList()));
            r.Reply(msg);
        }
    }
}
