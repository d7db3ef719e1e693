/*
 * Exercises guild features end to end. The tests tap through the guild screens and then read the
 * server's state directly through GuildService and the gamers that Game.World creates. Helpers
 * build the scene in layers: OpenGuild reaches the create/join panel, CreateGuild makes the player
 * leader of a new guild, GuildWith adds server-created members and reopens the home so they are
 * listed, and StartedBoss then starts a guild boss on top of that. Fight finishes a boss battle
 * directly on the server for any gamer, while FightInPlay plays one through the UI. Every direct
 * change to server state happens under the lock on Game.World.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYMEZO.Game;
using DrasaNia.Framework;
using GameServer;
using model;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Guild and guild boss: from the village's guild button to the server stand-in and
    /// back to the screen. Other members are gamers the server keeps (GameWorld.CreateGamer).
    /// </summary>
    [Collection("Engine")]
    public class GuildTests : Play
    {
        /// <summary>
        /// The account name is "acc" plus name, and the level defaults to 1. Callers that need
        /// distinct gamers pass unique names.
        /// </summary>
        private static Gamer Other(string name, int level = 1)
        {
            lock (Game.World)
            {
                Gamer g = Game.World.CreateGamer("acc" + name, name);
                g.CoreData.Level = level;
                return g;
            }
        }

        private static GuildService.State Guilds
        {
            // This is the guild service's state for the world. Tests read its guilds, pending join
            // requests and boss battles from here.
            get { return GuildService.Of(Game.World); }
        }

        /// <summary>The guild button: the create / join panel for a gamer without a guild.</summary>
        private void OpenGuild()
        {
            EnterTown();
            Tap("GuildButton");
            // This panel appears only for a gamer without a guild, so the helper expects the
            // player to have none.
            Pump(() => Host.Find("UIGuildCreateMenu/CreateButton") != null, "the create / join panel");
        }

        /// <summary>
        /// Create submits the popup but does not wait for any result. Each caller waits for the
        /// outcome it expects, whether that is the guild home or an error box.
        /// </summary>
        private static void Create(string name)
        {
            Tap("UIGuildCreateMenu/CreateButton");
            Pump(() => Host.Find("PopGuildCreateGuildMenu") != null, "the create popup");
            Type("PopGuildCreateGuildMenu/InputName", name);
            Settle(5);
            Tap("PopGuildCreateGuildMenu/CreateButton");
        }

        /// <summary>From the village to the home of a new guild the gamer leads.</summary>
        private void CreateGuild(string name)
        {
            OpenGuild();
            Create(name);
            Pump(() => Label("UIGuildMainMenu/labelName") == name, "the guild home");
        }

        [Fact]
        public void CreatingAGuildPaysItsGemsAndOpensItsHome()
        {
            OpenGuild();
            Create("Dragons");
            Pump(() => Label("UIGuildMainMenu/labelName") == "Dragons", "the guild home");
            // Creating the guild charges CreateGuildRMBValue gems.
            Assert.Equal(Play.StartGems - GlobalVar.CreateGuildRMBValue, LocalCache.Gamer.GetGameValue(GameValueType.RMB));
            Assert.Equal(Title.Leader, ServerGamer.GuildData.GuildTitle);
            // The member label reads "1/" plus the initial member limit, because the leader is the
            // only member.
            Assert.Equal("1/" + GlobalVar.ToplimitInitialValue, Label("UIGuildMainMenu/labelMember"));
            Pump(() => Label("UIGuildMainMenu/grid/0/objs0") == LocalCache.Gamer.Name, "the leader listed");
        }

        [Fact]
        public void ATakenNameIsRefusedAndTooFewGemsSendNothing()
        {
            Gamer other = Other("taker");
            lock (Game.World)
            {
                // The other gamer leads a guild whose name is "Taken", so the player's create
                // request with that name is refused.
                GuildService.AddMember(NewGuild("Taken"), other, Title.Leader);
            }
            OpenGuild();
            Create("Taken");
            Pump(() => Shown(LanguageCache.Get("TXT_GUILD_ERROR_NAMESAME")), "the name taken box");
            Assert.False(ServerGamer.GuildData.HasGuild);
            lock (Game.World)
            {
                // This leaves the server one gem short of the creation cost. For example, with a
                // cost of 500 and 3000 gems held, the delta is 500 - 1 - 3000 = -2501, leaving
                // 499.
                ServerGamer.ValueList.Change(GameValueType.RMB, GlobalVar.CreateGuildRMBValue - 1 - PlayerService.Gems(ServerGamer));
            }
            // The same shortfall is applied to the client's cache, so the client itself declines
            // to send the request, as the following checks show.
            LocalCache.Gamer.ValueList.Change(GameValueType.RMB, GlobalVar.CreateGuildRMBValue - 1 - LocalCache.Gamer.GetGameValue(GameValueType.RMB));
            Create("Lions");
            Settle();
            Assert.False(ServerGamer.GuildData.HasGuild);
            // No guild named Lions exists on the server, so no create request went through.
            Assert.DoesNotContain(Guilds.Guilds.Values, g => g.Name == "Lions");
        }

        private static Guild NewGuild(string name)
        {
            // UniqueCode is set to the name. The guild starts with no members, so callers add a
            // leader next. Both callers do this while holding the world lock.
            Guild guild = new Guild { GuildID = Guid.NewGuid(), UniqueCode = name, Name = name, Icon = "1", Announcement = string.Empty };
            Guilds.Guilds.Add(guild.GuildID, guild);
            return guild;
        }

        [Fact]
        public void AGuildFoundBySearchIsAskedToJoin()
        {
            Gamer leader = Other("wolfLead");
            Guild wolves;
            lock (Game.World)
            {
                // The leader's unique code is appended to the name, so the search in this test
                // matches only this guild.
                wolves = NewGuild("Wolves" + leader.CoreData.UniqueCode);
                GuildService.AddMember(wolves, leader, Title.Leader);
            }
            OpenGuild();
            Tap("UIGuildCreateMenu/JoinButton");
            Pump(() => Host.Find("PopGuildJoinMenu/grid/0") != null, "the guild list");
            Type("PopGuildJoinMenu/InputName", wolves.Name);
            Tap("PopGuildJoinMenu/SearchButton");
            // The search has narrowed the list to exactly this one guild: row 0 matches and row 1
            // is absent.
            Pump(() => Label("PopGuildJoinMenu/grid/0/objs0") == wolves.Name && Host.Find("PopGuildJoinMenu/grid/1") == null, "the guild searched");
            Assert.Equal("1/" + GlobalVar.ToplimitInitialValue, Label("PopGuildJoinMenu/grid/0/objs2"));
            Tap("PopGuildJoinMenu/grid/0/objs4");
            Pump(() => Guilds.Applies.Any(a => a.GamerID == LocalCache.Gamer.GamerID && a.GuildID == wolves.GuildID), "the request");
            // Each request increases the client's TotalApplyTimes.
            Pump(() => LocalCache.Gamer.TotalApplyTimes == 1, "the requests counted");
            // A second request to the same guild is refused because one is already pending.
            Assert.Equal(GameExceptionType.GuildAlreadyHasGamerApply, GuildService.Apply(Game.World, ServerGamer, wolves.GuildID));
        }

        /// <summary>A guild the player leads, with members the server keeps (level each).</summary>
        private Gamer[] GuildWith(params int[] levels)
        {
            // Eight random hex characters give each test its own guild name.
            CreateGuild("G" + Guid.NewGuid().ToString("N").Substring(0, 8));
            // Each entry in levels becomes a new member at that level, with a random name.
            Gamer[] members = levels.Select((l, i) => Other("m" + Guid.NewGuid().ToString("N").Substring(0, 8), l)).ToArray();
            lock (Game.World)
            {
                foreach (Gamer m in members)
                    GuildService.AddMember(GuildService.GuildOf(Game.World, ServerGamer), m, Title.Normal);
            }
            // The home is closed and reopened so it reloads its member list, now including the
            // members added on the server.
            Tap("UIGuildMainMenu/CloseButton");
            Settle(10);
            Tap("GuildButton");
            // The leader counts too: GuildWith(10, 3) waits for "3/".
            Pump(() => Label("UIGuildMainMenu/labelMember").StartsWith((levels.Length + 1) + "/"), "the guild home with its members");
            return members;
        }

        [Fact]
        public void WorshippingAHigherMemberPaysMoneyAndGivesEnergy()
        {
            Gamer[] members = GuildWith(10, 3);
            Pump(() => Host.Find("UIGuildMainMenu/grid/1/objs5") != null, "the worship button");
            // Only one worship button is shown. The server refuses the level-3 member as too low,
            // as checked below.
            Assert.Null(Host.Find("UIGuildMainMenu/grid/2/objs5"));
            int energy = LocalCache.Gamer.Energy;
            Tap("UIGuildMainMenu/grid/1/objs5");
            Pump(() => Host.Find("PopGuildBuyWorship/buttonUse") != null, "the worship popup");
            Tap("PopGuildBuyWorship/buttonUse");
            // A Normal worship costs the player this much money and gives energy. The worshipped
            // member's TotalMoney collects the same amount.
            int cost = GuildHelper.GetLikeCost(LikeType.Normal);
            Pump(() => LocalCache.Gamer.GuildData.DailyLikeList.Contains(members[0].GamerID), "the worship");
            Assert.Equal(Play.StartMoney - cost, LocalCache.Gamer.GetGameValue(GameValueType.Money));
            Assert.Equal(energy + GuildHelper.GetLikeEnergy(LikeType.Normal), LocalCache.Gamer.Energy);
            Assert.Equal(cost, members[0].GuildData.TotalMoney);
            Pump(() => Host.Find("UIGuildMainMenu/grid/1/objs5") == null, "the worship button gone");
            lock (Game.World)
            {
                // The same target cannot be worshipped twice in one day.
                Assert.Equal(GameExceptionType.GuildTargetInLikeList, GuildService.Like(Game, ServerGamer, members[0], LikeType.Normal));
                Assert.Equal(GameExceptionType.GuildGamerLevelIsTooLow, GuildService.Like(Game, ServerGamer, members[1], LikeType.Normal));
                // Two made-up IDs bring the daily list to three entries. Raising members[1] to
                // level 20 clears the level check, so the refusal now comes from the daily limit.
                ServerGamer.GuildData.DailyLikeList.AddRange(new[] { Guid.NewGuid(), Guid.NewGuid() });
                members[1].CoreData.Level = 20;
                Assert.Equal(GameExceptionType.GuildLikeTimesIsMax, GuildService.Like(Game, ServerGamer, members[1], LikeType.Normal));
            }
        }

        [Fact]
        public void WorshipMoneyIsCollected()
        {
            Gamer[] members = GuildWith(1);
            lock (Game.World)
            {
                // Here the member worships the player, so the player is raised to level 10 to pass
                // the level check that refused the level-3 member in the previous test.
                ServerGamer.CoreData.Level = 10;
                Assert.Equal(GameExceptionType.Success, GuildService.Like(Game, members[0], ServerGamer, LikeType.Supper));
            }
            int money = GuildHelper.GetLikeCost(LikeType.Supper);
            // The money the member paid reaches the client as the player's TotalMoney.
            Pump(() => LocalCache.Gamer.GuildData.TotalMoney == money, "the worship pushed");
            Tap("UIGuildMainMenu/tabButton1");
            Pump(() => Label("PopGuildWorshipMenu/LabelGetRes") == money.ToString(), "the worship money");
            Tap("PopGuildWorshipMenu/btnGet");
            // Collecting empties TotalMoney, closes the popup and adds the money to the player's
            // balance on both sides.
            Pump(() => LocalCache.Gamer.GuildData.TotalMoney == 0 && Host.Find("PopGuildWorshipMenu") == null, "the money collected");
            Assert.Equal(Play.StartMoney + money, LocalCache.Gamer.GetGameValue(GameValueType.Money));
            Assert.Equal(0, ServerGamer.GuildData.TotalMoney);
            Assert.Equal(Play.StartMoney + money, GameValueHelper.Get(ServerGamer.ValueList, GameValueType.Money));
        }

        private static void OpenSettings()
        {
            Tap("UIGuildMainMenu/tabButton2");
            Pump(() => Host.Find("UIGuildSettingMenu/labelName") != null, "the guild settings");
            // Extra frames let the settings screen finish loading before the tests tap it.
            Settle(10);
        }

        [Fact]
        public void TheAnnouncementIsEdited()
        {
            GuildWith();
            OpenSettings();
            Tap("UIGuildSettingMenu/tabButton0");
            Pump(() => Host.Find("PopGuildCreateReportMenu/CreateButton") != null, "the announcement popup");
            Type("PopGuildCreateReportMenu/InputName", "Welcome");
            Tap("PopGuildCreateReportMenu/CreateButton");
            Pump(() => Label("UIGuildSettingMenu/labelDesc").EndsWith("Welcome"), "the announcement shown");
            // The edited announcement is stored on the server's guild.
            Assert.Equal("Welcome", GuildService.GuildOf(Game.World, ServerGamer).Announcement);
        }

        [Fact]
        public void RequestsAreApprovedAndRefused()
        {
            GuildWith();
            Guild guild = GuildService.GuildOf(Game.World, ServerGamer);
            // The guild's unique code is appended to the names, so these requesters do not collide
            // with those of other tests.
            Gamer a = Other("ask1" + guild.UniqueCode), b = Other("ask2" + guild.UniqueCode);
            lock (Game.World)
            {
                GuildService.Apply(Game.World, a, guild.GuildID);
                GuildService.Apply(Game.World, b, guild.GuildID);
            }
            OpenSettings();
            // Requests are listed in the order they were made: a in row 0, b in row 1.
            Pump(() => Label("UIGuildSettingMenu/joinList/grid/1/objs0") == b.Name, "the requests");
            // Approving row 0 admits a, and b moves up to row 0.
            Tap("UIGuildSettingMenu/joinList/grid/0/objs2");
            Pump(() => Label("UIGuildSettingMenu/labelMember").StartsWith("2/"), "the member approved");
            Assert.Equal(guild.GuildID, a.GuildData.GuildID);
            Assert.Equal(b.Name, Label("UIGuildSettingMenu/joinList/grid/0/objs0"));
            Tap("UIGuildSettingMenu/joinList/grid/0/objs4");
            Pump(() => Host.Find("UIGuildSettingMenu/joinList/grid/0") == null, "the request refused");
            Assert.False(b.GuildData.HasGuild);
            // Refusing b removes the guild's last pending request.
            Assert.Empty(Guilds.Applies.Where(x => x.GuildID == guild.GuildID));
            lock (Game.World)
            {
                // A member cannot apply again to a guild they already belong to.
                Assert.Equal(GameExceptionType.GamerIsInGuild, GuildService.Apply(Game.World, a, guild.GuildID));
            }
        }

        [Fact]
        public void AMemberIsMadeGovernorThenKicked()
        {
            Gamer m = GuildWith(1)[0];
            OpenSettings();
            Tap("UIGuildSettingMenu/tabButton1");
            // Row 1 of the member list is the added member.
            Pump(() => Host.Find("UIGuildSettingMenu/itemList/grid/1") != null, "the members");
            Tap("UIGuildSettingMenu/itemList/grid/1");
            Pump(() => Host.Find("PopMainChatSingleMenu/LabelLeft") != null, "the member card");
            // On the member card, the left label promotes the member to Governor.
            Tap("PopMainChatSingleMenu/LabelLeft");
            Pump(() => m.GuildData.GuildTitle == Title.Governor, "the title changed");
            Pump(() => Label("UIGuildSettingMenu/itemList/grid/1/objs2") == LanguageCache.Get("TXT_GUILD_TITLE2"), "the title shown");
            Tap("UIGuildSettingMenu/itemList/grid/1");
            Pump(() => Host.Find("PopMainChatSingleMenu/LabelRight") != null, "the member card");
            // The right label asks whether to kick, and the kick only happens once buttonLeft in
            // that question box is tapped.
            Tap("PopMainChatSingleMenu/LabelRight");
            Pump(() => Shown(LanguageCache.Get("TXT_GUILD_WARNING_KICK")), "the kick question");
            TapInBox(LanguageCache.Get("TXT_GUILD_WARNING_KICK"), "buttonLeft");
            Pump(() => !m.GuildData.HasGuild, "the member kicked");
            Pump(() => Label("UIGuildSettingMenu/labelMember").StartsWith("1/"), "one member left");
        }

        private static void TapInBox(string text, string button)
        {
            // The last active message box whose labels include the text is chosen. Last throws if
            // no box matches, which fails the test.
            UIGeneralMsgBox box = Host.AllRoots.SelectMany(r => r.GetComponentsInChildren<UIGeneralMsgBox>())
                .Last(b => b.gameObject.activeInHierarchy && b.GetComponentsInChildren<UILabel>().Any(l => l.text == text));
            UICamera.Tap(box.transform.Find(button).gameObject);
            // One frame is run so the tap is processed before the caller continues.
            Host.Frame();
        }

        [Fact]
        public void OnlyHigherTitlesManage()
        {
            Gamer[] m = GuildWith(1, 1);
            Guild guild = GuildService.GuildOf(Game.World, ServerGamer);
            lock (Game.World)
            {
                // Both the guild's member entry and the gamer's own data are set to Governor, so
                // the two sides agree. The player is no longer leader.
                guild.GamerList.Find(g => g.GamerID == ServerGamer.GamerID).Title = Title.Governor;
                ServerGamer.GuildData.GuildTitle = Title.Governor;
                guild.GamerList.Find(g => g.GamerID == m[0].GamerID).Title = Title.Governor;
                m[0].GuildData.GuildTitle = Title.Governor;
            }
            // These requests go straight to the server without the UI. A governor may not kick
            // another governor, dissolve the guild or hand over leadership, so the guild keeps 3
            // members and its Normal status.
            COTK.Controllers.DataSender.Kick(m[0].GamerID);
            COTK.Controllers.DataSender.Dissolve();
            COTK.Controllers.DataSender.TransferLeader(m[1].GamerID);
            Settle(60);
            Assert.Equal(3, guild.GamerList.Count);
            Assert.Equal(GuildStatus.Normal, guild.Status);
            // A governor may kick a Normal member.
            COTK.Controllers.DataSender.Kick(m[1].GamerID);
            Pump(() => !m[1].GuildData.HasGuild, "the normal member kicked by a governor");
            COTK.Controllers.DataSender.QuitGuild();
            Pump(() => !LocalCache.Gamer.GuildData.HasGuild, "the governor left");
            // After m[1] is kicked and the player leaves, only m[0] remains.
            Assert.Single(guild.GamerList);
        }

        [Fact]
        public void TheLeaderIsHandedOver()
        {
            Gamer m = GuildWith(1)[0];
            OpenSettings();
            Tap("UIGuildSettingMenu/tabButton4");
            Pump(() => Host.Find("UIGuildSettingMenu/passList/grid/1/objs5") != null, "the hand-over list");
            // The player's own row, row 0, has no hand-over button. The member's row, row 1, does.
            Assert.Null(Host.Find("UIGuildSettingMenu/passList/grid/0/objs5"));
            Tap("UIGuildSettingMenu/passList/grid/1/objs5");
            Pump(() => Shown(LanguageCache.Get("TXT_GUILD_WARNING_PASS")), "the hand-over question");
            TapInBox(LanguageCache.Get("TXT_GUILD_WARNING_PASS"), "buttonLeft");
            // Handing over leadership closes the settings screen. The player becomes Normal and m
            // becomes leader on both the gamer and the guild.
            Pump(() => Host.Find("UIGuildSettingMenu") == null, "the settings closed");
            Assert.Equal(Title.Leader, m.GuildData.GuildTitle);
            Assert.Equal(Title.Normal, LocalCache.Gamer.GuildData.GuildTitle);
            Assert.Equal(m.GamerID, GuildService.GuildOf(Game.World, m).LeaderID);
        }

        [Fact]
        public void TheGuildIconIsChanged()
        {
            GuildWith();
            OpenSettings();
            Tap("UIGuildSettingMenu/imgIcon");
            Pump(() => Host.Find("PopGuildIconMenu/grid/5") != null, "the icons");
            Tap("PopGuildIconMenu/grid/5");
            // Tapping the cell at index 5 sets the icon to "6", on the client and on the server.
            Pump(() => LocalCache.Gamer.Guild.Icon == "6", "the icon changed");
            Assert.Equal("6", GuildService.GuildOf(Game.World, ServerGamer).Icon);
        }

        [Fact]
        public void DissolvingEndsEveryMembership()
        {
            Gamer m = GuildWith(1)[0];
            Guild guild = GuildService.GuildOf(Game.World, ServerGamer);
            COTK.Controllers.DataSender.QuitGuild();
            // A leader cannot leave, so the only way out is dissolving the guild.
            Pump(() => Shown(LanguageCache.Get("TXT_GUILD_ERROR_LEADERCANNTQUIT")), "the leader may not leave");
            OpenSettings();
            Tap("UIGuildSettingMenu/tabButton3");
            Pump(() => Shown(LanguageCache.Get("TXT_GUILD_WARNING_DISMISS")), "the dissolve question");
            TapInBox(LanguageCache.Get("TXT_GUILD_WARNING_DISMISS"), "buttonLeft");
            Pump(() => !LocalCache.Gamer.GuildData.HasGuild && Host.Find("UIGuildSettingMenu") == null, "the guild dissolved");
            Assert.False(m.GuildData.HasGuild);
            // The dissolved guild remains with status Dissolve, but GuildOf no longer returns it
            // for the player.
            Assert.Equal(GuildStatus.Dissolve, guild.Status);
            Assert.Null(GuildService.GuildOf(Game.World, ServerGamer));
        }

        // ---------- guild boss ----------

        /// <summary>The boss screen of a guild the player leads, with a boss started (members as GuildWith).</summary>
        private GuildBoss StartedBoss(params int[] levels)
        {
            GuildWith(levels);
            Tap("UIGuildMainMenu/tabButton0");
            // The label shows all free daily starts remaining before the boss is started.
            Pump(() => Label("UIGuildBossMainMenu/labelRemain") == GlobalVar.GuildBossDailyFreeTimes + "/" + GlobalVar.GuildBossDailyFreeTimes, "the boss to start");
            Tap("UIGuildBossMainMenu/btnGo");
            Pump(() => Label("UIGuildBossMainMenu/labelHP") == "100%" && Host.Find("rootAttack/btnAttack") != null, "the boss started");
            // Exactly one boss exists right after the start, so Single fails if the start did not
            // happen or happened twice.
            return GuildService.GuildOf(Game.World, ServerGamer).BossList.Single();
        }

        /// <summary>A fight of g against the boss ends with rest HP left (the battle as EnterGuildBossBattle hands it out).</summary>
        private static void Fight(Gamer g, GuildBoss boss, int rest)
        {
            lock (Game.World)
            {
                // A battle is registered for the boss just as entering one would, so FinishBattle
                // can find it by ID. A rest of 0 kills the boss.
                BattleInfo battle = new BattleInfo { UniqueID = Guid.NewGuid(), Type = BattleType.GuildBoss };
                battle.Var.GuildBossID = boss.UniqueID;
                Guilds.Battles[battle.UniqueID] = battle;
                // FinishBattle must accept the result, or the test fails here.
                Assert.True(GuildService.FinishBattle(Game.World, g, new BattleResult { BattleID = battle.UniqueID, GuildBossRestHP = rest }));
            }
        }

        private static void ReopenBoss()
        {
            // Closing and reopening the boss screen makes it reload the boss state after a fight
            // was finished on the server.
            Tap("UIGuildBossMainMenu/CloseButton");
            Pump(() => Host.Find("UIGuildMainMenu/tabButton0") != null, "the guild home again");
            Tap("UIGuildMainMenu/tabButton0");
            Pump(() => Host.Find("UIGuildBossMainMenu/rootBattle") != null, "the boss screen again");
            Settle(40);
        }

        [Fact]
        public void ABossIsStartedFreeThenForItsCost()
        {
            GuildBoss boss = StartedBoss();
            GuildBossSource source = SourceCache<GuildBossSource>.GetSource(boss.BossID);
            // A new boss starts with full HP, read from the HP curve at level 1.
            Assert.Equal(source.HPCurve.GetCurveValue(1, source.MaxLevel), boss.CurrentHP);
            // The drop list, shown again for the started boss, has each item once.
            Assert.Equal(source.DisplayDropList.Count, Host.Find("UIGuildBossMainMenu/rewardList").GetComponent<UIRewardsList>().itemComs.Count());
            // The first start was free and counts one daily start.
            Assert.Equal(1, LocalCache.Gamer.GuildData.DailyStartBossTimes);
            COTK.Controllers.DataSender.GuildBossStart(boss.BossID);
            Pump(() => Shown(LanguageCache.Get("TXT_GUILDBOSS_ERROR_NOTDEAD")), "a live boss is not started twice");
            // Killing the boss with a rest of 0 allows a new start. Marking every free start as
            // used on both sides makes the next start cost money.
            Fight(ServerGamer, boss, 0);
            lock (Game.World)
            {
                ServerGamer.GuildData.DailyStartBossTimes = GlobalVar.GuildBossDailyFreeTimes;
            }
            LocalCache.Gamer.GuildData.DailyStartBossTimes = GlobalVar.GuildBossDailyFreeTimes;
            COTK.Controllers.DataSender.GuildBossStart(boss.BossID);
            // The price is read from the cost curve at level 1, the same level used for the HP
            // above.
            int cost = source.CostCurveValue.GetCurveValue(1, source.MaxLevel);
            Pump(() => LocalCache.Gamer.GetGameValue(GameValueType.Money) == Play.StartMoney - cost, "the start paid");
            // The killed boss stays in the list, so there are now two.
            Assert.Equal(2, GuildService.GuildOf(Game.World, ServerGamer).BossList.Count);
        }

        [Fact]
        public void AFightIsCheeredEnteredAndItsResultKept()
        {
            GuildBoss boss = StartedBoss();
            Tap("rootAttack/btnAttack");
            Pump(() => Host.Find("PopGuildBossMenu/btnBuy") != null, "the fight popup");
            Tap("PopGuildBossMenu/btnBuy");
            // The cheer costs CheerCostValue times the boss level. At level 1 that is
            // CheerCostValue itself.
            int cheer = SourceCache<GuildBossSource>.GetSource(boss.BossID).CheerCostValue * boss.Level;
            Pump(() => LocalCache.Gamer.GuildData.DisableCheer, "the cheer");
            Assert.Equal(Play.StartMoney - cheer, LocalCache.Gamer.GetGameValue(GameValueType.Money));
            Tap("PopGuildBossMenu/goButton");
            Pump(() => LocalCache.battleData != null && LocalCache.battleData.battleType == COTK.Models.BattleMode.BATTLE_BOSS, "the boss battle");
            BattleInfo battle = Guilds.Battles.Values.Single(b => b.Var.GuildBossID == boss.UniqueID);
            // The battle carries the cheer, and the server's DisableCheer reads false once the
            // battle has been entered.
            Assert.True(battle.Var.GuildBossEnableCheer);
            Assert.False(ServerGamer.GuildData.DisableCheer);
            lock (Game.World)
            {
                // The result leaves CurrentHP - 123, so the player's challenge records exactly 123
                // damage, a wait before the next fight and the player as last challenger.
                Assert.True(GuildService.FinishBattle(Game.World, ServerGamer, new BattleResult { BattleID = battle.UniqueID, GuildBossRestHP = boss.CurrentHP - 123 }));
            }
            GuildBossChallenger me = boss.ChallengeList.Single();
            Assert.Equal(123, me.TotalDamage);
            Assert.True(me.NextChallengeTime > DateTime.Now);
            Assert.Equal(ServerGamer.GamerID, boss.LastChallengerID);
        }

        [Fact]
        public void TheWaitAfterAFightIsPaidOff()
        {
            GuildBoss boss = StartedBoss();
            // The fight deals 100 damage and starts the player's wait.
            Fight(ServerGamer, boss, boss.CurrentHP - 100);
            ReopenBoss();
            Pump(() => Host.Find("rootCD/btnCD") != null && Host.Find("rootBattle/rootAttack") == null, "the wait shown");
            Tap("rootCD/btnCD");
            Pump(() => Host.Find("rootBattle/rootAttack") != null, "the attack again");
            // Paying off the wait costs GuildBossCleanCooldownCostSelf gems, on top of the gems
            // spent creating the guild.
            Assert.Equal(Play.StartGems - GlobalVar.CreateGuildRMBValue - GlobalVar.GuildBossCleanCooldownCostSelf, LocalCache.Gamer.GetGameValue(GameValueType.RMB));
            Assert.True(boss.ChallengeList.Single().NextChallengeTime <= DateTime.Now);
            // A second pay-off request, sent after the wait is already over, leaves the server's
            // gems where they were.
            COTK.Controllers.DataSender.GuildBossCleanCooldown(boss.UniqueID);
            Settle(30);
            Assert.Equal(Play.StartGems - GlobalVar.CreateGuildRMBValue - GlobalVar.GuildBossCleanCooldownCostSelf, PlayerService.Gems(ServerGamer));
        }

        [Fact]
        public void AnotherMembersBossIsAssisted()
        {
            Gamer m = GuildWith(1)[0];
            Guild guild = GuildService.GuildOf(Game.World, ServerGamer);
            // The boss is started by the member, not the player, with 350 HP.
            GuildBoss boss = new GuildBoss { UniqueID = Guid.NewGuid(), BossID = 1, StartGamerID = m.GamerID, Level = 1, CurrentHP = 350, CreateTime = DateTime.Now, UnlockTime = DateTime.Now };
            lock (Game.World)
            {
                guild.BossList.Add(boss);
            }
            Tap("UIGuildMainMenu/tabButton0");
            Pump(() => Host.Find("UIGuildBossMainMenu/AssistButton") != null, "the boss screen");
            Settle(20);
            Tap("UIGuildBossMainMenu/AssistButton");
            Settle(30);
            // The assist list stays empty until the starter has fought the boss.
            Assert.Null(Host.Find("PopGuildBossJoinMenu/grid/0"));
            Tap("PopGuildBossJoinMenu/CloseButton");
            // Once the member's fight leaves 250 HP, the boss can be assisted, and its row opens a
            // fight popup.
            Fight(m, boss, 250);
            Tap("UIGuildBossMainMenu/AssistButton");
            Pump(() => Host.Find("PopGuildBossJoinMenu/grid/0/objs4") != null, "the boss to assist");
            Tap("PopGuildBossJoinMenu/grid/0/objs4");
            Pump(() => Host.Find("PopGuildBossMenu/goButton") != null, "its fight popup");
        }

        [Fact]
        public void TheBossRivalsAreShown()
        {
            StartedBoss();
            Tap("UIGuildBossMainMenu/LookButton");
            Pump(() => Host.Find("PopGuildBossRivalMenu") != null, "the rival heroes");
            // The first row is the first counter hero of boss source 1.
            Pump(() => Label("sellHeroList/grid/0/nameInfo") == SourceCache<GuildBossSource>.GetSource(1).CounterHeroList[0], "a counter hero's row");
            Tap("PopGuildBossRivalMenu/CloseButton");
            Pump(() => Host.Find("PopGuildBossRivalMenu") == null && Host.Find("UIGuildBossMainMenu/LookButton") != null, "the rivals closed, the boss screen");
        }

        [Fact]
        public void AFoughtBossKeepsTheHpLeftAndTheBoxShowsItsShare()
        {
            GuildBoss boss = StartedBoss();
            int whole = boss.CurrentHP;
            Tap("rootAttack/btnAttack");
            Pump(() => Host.Find("PopGuildBossMenu/goButton") != null, "the fight popup");
            Tap("PopGuildBossMenu/goButton");
            // A real battle is played here, so the wait is raised to 60.
            Pump(() => Host.Find("BOSSDialog(Clone)") != null, "the boss result box", 60);
            Assert.InRange(boss.CurrentHP, 1, whole - 1);
            // The HP label is the share left, with two decimals. For example, 640 left of 1000
            // shows "64.00%", and the damage label starts with "360(".
            Assert.Equal(((float)boss.CurrentHP / whole * 100).ToString("0.00") + "%", Label("BOSSDialog(Clone)/bosshp"));
            Assert.StartsWith(whole - boss.CurrentHP + "(", Label("BOSSDialog(Clone)/damage"));
            Tap("BOSSDialog(Clone)/OKButton");
            Pump(() => Host.Find("rootBattle/rootCD") != null, "the boss screen, waiting for the next fight", 40);
        }

        [Fact]
        public void TheBossBarStartsAtTheShareLeft()
        {
            GuildBoss boss = StartedBoss(1);
            int whole = boss.CurrentHP;
            // The last entry in the guild's member list is the added member. whole * 3 / 5 uses
            // integer division, so that member leaves 60% of the HP.
            Fight(Game.World.Gamers[GuildService.GuildOf(Game.World, ServerGamer).GamerList.Last().GamerID], boss, whole * 3 / 5);  // another member took 40%
            Tap("rootAttack/btnAttack");
            Pump(() => Host.Find("PopGuildBossMenu/goButton") != null, "the fight popup");
            Tap("PopGuildBossMenu/goButton");
            Pump(() => Play.Fight != null, "the fight");
            Settle(2);  // before the first blow
            UIBOSSBar bar = Host.Find("bossBar").GetComponent<UIBOSSBar>();
            Assert.Equal(90, bar.heroBar.bossBars[0].width);  // 60% of the bar's 150
            // At 60% the low-blood marker is still off.
            Assert.False(bar.lowBlood.activeSelf);
        }

        /// <summary>From the boss screen, a fight as the player has it (the wait paid off first), to its result box and back.</summary>
        private static void FightInPlay()
        {
            // A pending wait is paid off first, so the attack button is available.
            if (Host.Find("rootBattle/rootCD") != null)
            {
                Tap("rootCD/btnCD");
                Pump(() => Host.Find("rootBattle/rootAttack") != null, "the attack again");
            }
            Tap("rootAttack/btnAttack");
            Pump(() => Host.Find("PopGuildBossMenu/goButton") != null, "the fight popup");
            Tap("PopGuildBossMenu/goButton");
            Pump(() => Host.Find("BOSSDialog(Clone)") != null, "the boss result box", 60);
            Tap("BOSSDialog(Clone)/OKButton");
            // Either view can come back after the fight: the wait view, or the select view once
            // the killed boss's fight view is gone.
            Pump(() => Host.Find("rootBattle/rootCD") != null || Host.Find("UIGuildBossMainMenu/rootSelect") != null, "the boss screen again", 40);
        }

        [Fact]
        public void AKilledBossLeavesRewardsAndADamageRank()
        {
            // StartLevel is set on the world before GuildWith creates its member.
            Game.World.StartLevel = 10;
            Gamer m = GuildWith(10)[0];
            Tap("UIGuildMainMenu/tabButton0");
            Pump(() => Host.Find("UIGuildBossMainMenu/btnGo") != null, "the boss screen");
            Settle(20);
            Tap("UIGuildBossMainMenu/btnGo");
            Pump(() => Label("UIGuildBossMainMenu/labelHP") == "100%", "the boss started");
            GuildBoss boss = GuildService.GuildOf(Game.World, ServerGamer).BossList.Single();
            int whole = boss.CurrentHP;
            // The member deals 10 damage, so the player's share will be whole - 10.
            Fight(m, boss, boss.CurrentHP - 10);
            // The player's own fights (each a battle of the new gamer's heroes) kill the level-1 boss.
            for (int i = 0; i < 5 && !boss.IsDead; i++)
            {
                FightInPlay();
            }
            Assert.True(boss.IsDead);
            Pump(() => Host.Find("UIGuildBossMainMenu/rootBattle") == null, "the killed boss's view closed");
            Assert.Null(Host.Find("rootAttack/btnAttack") ?? Host.Find("rootCD/btnCD"));  // its fight buttons went with it
            // The member who took part in the kill has rewards waiting.
            Assert.NotEmpty(boss.ChallengeList.Single(c => c.GamerID == m.GamerID).RewardList);
            Tap("UIGuildBossMainMenu/tabButton0");
            Pump(() => Host.Find("PopGuildRewardMenu/grid/0/objs3") != null, "the rewards");
            Tap("PopGuildRewardMenu/grid/0/objs3");
            Pump(() => Label("PopGuildBossRankMenu/grid/0/objs0") == LocalCache.Gamer.Name, "the damage rank");
            Assert.Equal(m.Name, Label("PopGuildBossRankMenu/grid/1/objs0"));
            // Each row's share of the boss's whole HP at the boss's level, whatever the gamers' level.
            Assert.Equal("LV." + boss.Level, Label("PopGuildBossRankMenu/grid/1/objs1"));
            // The rank shows each share of the whole HP. For example, with whole = 350, the player
            // shows about 97.14% and the member about 2.86%, each checked within 0.1.
            Assert.Equal((whole - 10) * 100.0 / whole, float.Parse(Label("PopGuildBossRankMenu/grid/0/objs4").TrimEnd('%')), 0.1);
            Assert.Equal(10 * 100.0 / whole, float.Parse(Label("PopGuildBossRankMenu/grid/1/objs4").TrimEnd('%')), 0.1);
            Tap("PopGuildBossRankMenu/CloseButton");
            List<Item> reward = boss.ChallengeList.Single(c => c.GamerID == ServerGamer.GamerID).RewardList.ToList();
            // The held count is taken before collecting, so the check below can compare it against
            // the count after collecting.
            int held = ServerGamer.ItemData.ItemList.Where(i => i.ItemID == reward[0].ItemID).Sum(i => i.Number);
            Tap("PopGuildRewardMenu/grid/0/objs2");
            Pump(() => Host.Find("PopGuildRewardMenu/grid/0") == null, "the reward collected");
            // The reward list window shows a cell for each item given, then its button closes it.
            Pump(() => Host.Find("PopMainRewardShowMenu") != null, "the reward list");
            PopBattleRushResultMenu shown = Host.Find("PopMainRewardShowMenu").GetComponent<PopBattleRushResultMenu>();
            // The cells are counted by distinct item ID, so repeated IDs in the reward share one
            // cell.
            Pump(() => shown.heroUIList.heroComs.Count() + shown.equipUIList.itemComs.Count() == reward.Select(i => i.ItemID).Distinct().Count(), "a cell per reward");
            Assert.False(shown.equipNone.gameObject.activeSelf && shown.heroNone.gameObject.activeSelf);
            Settle(20);
            Tap("PopMainRewardShowMenu/buttonCenter");
            Pump(() => Host.Find("PopMainRewardShowMenu") == null, "the reward list closed");
            // The client's count for the first reward item grows by every reward entry with that
            // ID.
            Assert.Equal(held + reward.Where(i => i.ItemID == reward[0].ItemID).Sum(i => i.Number), LocalCache.Gamer.ItemList.Where(i => i.ItemID == reward[0].ItemID).Sum(i => i.Number));
            Assert.Empty(boss.ChallengeList.Single(c => c.GamerID == ServerGamer.GamerID).RewardList);
            COTK.Controllers.DataSender.GuildBossGetAllReward();
            // With every reward collected, a collect-all request is refused with the no-challenger
            // message.
            Pump(() => Shown(LanguageCache.Get("TXT_GUILDBOSS_ERROR_NOCHALLENGER")), "nothing left to collect");
        }
    }
}
