/*
 * Drives the arena end to end through the client's UI and checks both the server's records and the
 * client's cache after each step. Every test enters the village, then taps named scene objects and
 * uses Pump to wait until a UI or data condition holds. Server-side gamer data is changed under a
 * lock on Game.World, and the matching client cache field is often set by hand too, so that both
 * sides agree before the UI reads them. OpenArena and StartRun are shared entry paths: StartRun
 * needs no run to be in progress, because it taps the start button that only appears then.
 */
using System;
using System.Linq;
using COTK.Models;
using CYMEZO.Game;
using DrasaNia.Framework;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The arena: from the village's arena buttons through HeroArenaPanel and its pop-ups to the server's ladder.</summary>
    [Collection("Engine")]
    public class ArenaTests : Play
    {
        /// <summary>
        /// Reads the server-side gem balance, the RMB value in the gamer's value list, which the
        /// tests compare against StartGems after each paid action.
        /// </summary>
        private static int Gems()
        {
            return GameValueHelper.Get(ServerGamer.ValueList, GameValueType.RMB);
        }

        /// <summary>
        /// Builds the path of a rival row's name label, e.g. slot 2 gives "GridRival/objs2/objs3";
        /// an empty string means that row is not filled yet.
        /// </summary>
        private static string Rival(int slot)
        {
            return Label("GridRival/objs" + slot + "/objs3");
        }

        /// <summary>The village's arena button: the arena screen, and the start pop-up while no run is on.</summary>
        private void OpenArena()
        {
            Tap("ArenaButton");
            // The screen counts as open in either state: with the start button while no run is on,
            // or with the first rival's name filled while a run is on.
            Pump(() => Host.Find("UIArenaMenu") != null && (Host.Find("buttonStart") != null || Rival(0) != string.Empty), "the arena screen");
        }

        /// <summary>
        /// Opens the arena and starts a run, waiting only for the first rival's name; it assumes no
        /// run is already on.
        /// </summary>
        private void StartRun()
        {
            OpenArena();
            Tap("buttonStart");
            Pump(() => Rival(0) != string.Empty, "the rivals");
        }

        [Fact]
        public void ArenaScreenStartsAFreeRunWithThreeRankedRivals()
        {
            EnterTown();
            OpenArena();
            // The ladder rank comes from the server's arena entry, so the label must match the
            // server and not a client-side number.
            int rank = ArenaService.Entry(Game.World, ServerGamer).Rank;
            Assert.Equal(rank + string.Empty, Label("labelRank"));
            // A fresh gamer sees 5 on the daily-attempts label before any run has started.
            Assert.Equal("5", Label("labelDailtTimes"));

            Tap("buttonStart");
            Pump(() => Rival(2) != string.Empty, "the rivals");
            string[] names = ServerGamer.ArenaData.OpponentList.Select(o => Game.World.Gamers[o.TargetID].Name).ToArray();
            // The rival rows must follow the server's opponent order, resolved to gamer names
            // through the world's gamer table.
            Assert.Equal(names, new[] { Rival(0), Rival(1), Rival(2) });
            // Starting the run uses one daily challenge; the gem check after it shows that this
            // first attempt was free.
            Assert.Equal(1, ServerGamer.ArenaData.DailyChallengeTimes);
            Assert.Equal(StartGems, Gems());
        }

        [Fact]
        public void UsedFreeAttemptsAreBoughtUntilTheDailyLimit()
        {
            EnterTown();
            lock (Game.World)
            {
                // Both counters are set to the VIP level 0 limits, so free attempts and purchases
                // are both used up, and the start button has to open the buy pop-up.
                ServerGamer.ArenaData.DailyChallengeTimes = Calculation.Instance().GetArenaFreeChallengeTimes(0);
                ServerGamer.ArenaData.DailyBuyTimes = Calculation.Instance().GetArenaDailyBuyTimes(0);
            }
            // The day's purchases used up: the pop-up offers VIP instead of a purchase.
            OpenArena();
            Tap("buttonStart");
            Pump(() => Host.Find("PopArenaBuyTimes") != null, "the buy pop-up");
            // Once the purchases are used up, the pop-up has no use button and offers the VIP
            // button instead.
            Assert.Null(Host.Find("PopArenaBuyTimes/buttonUse"));
            Assert.NotNull(Host.Find("PopArenaBuyTimes/buttonVip"));
            Tap("PopArenaBuyTimes/buttonBack");
            Pump(() => Host.Find("PopArenaBuyTimes") == null, "the pop-up closed");

            // The buy count is reset on the server and in the client cache alike, because the
            // pop-up decides what to offer from the client's count and the server checks its own.
            lock (Game.World) ServerGamer.ArenaData.DailyBuyTimes = 0;
            LocalCache.Gamer.ArenaDailyBuyTime = 0;
            Tap("buttonStart");
            Pump(() => Host.Find("PopArenaBuyTimes") != null, "the buy pop-up");
            Tap("buttonUse");
            Pump(() => Rival(0) != string.Empty, "the bought run");
            // The bought run costs GetArenaBuyCost(0) from the starting gems, and the server
            // records one purchase.
            Assert.Equal(StartGems - Calculation.Instance().GetArenaBuyCost(0), Gems());
            Assert.Equal(1, ServerGamer.ArenaData.DailyBuyTimes);
        }

        [Fact]
        public void RefreshingRivalsCostsFiftyGemsAndIsRefusedWithout()
        {
            EnterTown();
            StartRun();
            Tap("rootRefresh");
            // The wait needs both the server balance to drop by RefreshCost and the client cache
            // to match it, so the client must have taken the server's reply.
            Pump(() => Gems() == StartGems - ArenaService.RefreshCost && LocalCache.Gamer.RMB == Gems(), "the paid refresh");

            // Change adds a delta, so passing 10 minus the current balance leaves exactly 10; for
            // example, 150 becomes 150 + (10 − 150) = 10. The next line does the same for the
            // client cache.
            lock (Game.World) ServerGamer.ValueList.Change(GameValueType.RMB, 10 - Gems());
            LocalCache.Gamer.ValueList.Change(GameValueType.RMB, 10 - LocalCache.Gamer.RMB);
            // The current opponent list object is kept so Assert.Same can later show that the
            // refused refresh did not replace it.
            var rivals = ServerGamer.ArenaData.OpponentList;
            Tap("rootRefresh");
            // Settle is used instead of Pump because a refused refresh changes nothing to wait
            // for.
            Settle();
            Assert.Equal(10, Gems());
            Assert.Same(rivals, ServerGamer.ArenaData.OpponentList);
        }

        [Fact]
        public void CooldownIsClearedFromVipThreeForFiftyGems()
        {
            EnterTown();
            lock (Game.World)
            {
                // A cooldown five minutes ahead, with VIP level 2 on both sides, one level below
                // the clean button's threshold.
                ServerGamer.ArenaData.NextChallengeTime = DateTime.Now.AddMinutes(5);
                ServerGamer.VIPData.Level = 2;
            }
            LocalCache.Gamer.VIPData.Level = 2;
            OpenArena();
            // While the cooldown runs, the refresh control is gone from the screen.
            Pump(() => Host.Find("rootRefresh") == null, "the cooldown");
            Assert.Null(Host.Find("btnCleanCD"));

            // Raising VIP to 3 on both sides makes the clean button appear without the arena being
            // reopened.
            lock (Game.World) ServerGamer.VIPData.Level = 3;
            LocalCache.Gamer.VIPData.Level = 3;
            Pump(() => Host.Find("btnCleanCD") != null, "the clean button");
            Tap("btnCleanCD");
            Pump(() => Host.Find("rootRefresh") != null, "the cooldown's end");
            // A cleared cooldown is stored as DateTime.MinValue, and the gems drop by
            // CleanCooldownCost.
            Assert.Equal(DateTime.MinValue, ServerGamer.ArenaData.NextChallengeTime);
            Assert.Equal(StartGems - ArenaService.CleanCooldownCost, Gems());
        }

        [Fact]
        public void ChallengeLoadsTheArenaBattleAndAWinTakesTheRivalsRank()
        {
            EnterTown();
            StartRun();
            // The first rival's ID and rank are read before the fight, because a win moves the
            // ranks.
            Guid rivalID = ServerGamer.ArenaData.OpponentList[0].TargetID;
            int rivalRank = ArenaService.Entry(Game.World, Game.World.Gamers[rivalID]).Rank;

            Tap("GridRival/objs0");
            Pump(() => Label("LabelName") == Rival(0), "the rival pop-up");
            Tap("buttonChallenge");
            Pump(() => Host.Find("UIFormationMenu") != null, "the formation window");
            // The formation window's go handler is called through SendMessage rather than a tap.
            Host.Find("UIFormationMenu").SendMessage("onGoClick");
            Pump(() => Application.loadedLevel == Scenes.ARENA && LocalCache.battleData != null, "the arena battle");
            Assert.Equal(BattleMode.BATTLE_PVP, LocalCache.battleData.battleType);
            // The server must have recorded the chosen rival as the current battle's target before
            // the result is sent.
            Assert.Equal(rivalID, ServerGamer.CurrentBattleInfo.Var.TargetID);

            Message end;
            // The server-side finish runs under the world lock, and its reply message is then
            // handed to the client's arena dispatcher, in place of the battle's own end.
            lock (Game.World) end = ArenaService.FinishChallenge(Game.World, ServerGamer, new BattleResult { ResultStatus = BattleResultStatus.Win });
            COTK.ArenaDispatcher.FinishChallenge(end);
            // A win hands the gamer the rival's earlier rank, counts one win, starts a cooldown
            // and adds the rival to the challenge history.
            Assert.Equal(rivalRank, LocalCache.Gamer.ArenaRank);
            Assert.Equal(1, LocalCache.Gamer.ArenaWin);
            Assert.True(LocalCache.Gamer.ArenaNextChallengeTime > DateTime.Now);
            Assert.Equal(Game.World.Gamers[rivalID].Name, LocalCache.Gamer.ArenaChallengeHistoryList.Last().Name);
            // Finishing a second time after the challenge has been settled returns null.
            Assert.Null(ArenaService.FinishChallenge(Game.World, ServerGamer, new BattleResult()));
        }

        [Fact]
        public void AWonFightShowsTheRanksGained()
        {
            EnterTown();
            StartRun();
            int before = LocalCache.Gamer.ArenaRank;
            // Heroes at level 100 make the real fight end in a win, so the win dialog shows up
            // within the 60-unit wait.
            lock (Game.World) foreach (Hero hero in ServerGamer.PvEData.HeroList) hero.Level = 100;  // a line-up that wins
            Tap("GridRival/objs0");
            Pump(() => Label("LabelName") == Rival(0), "the rival pop-up");
            Tap("buttonChallenge");
            Pump(() => Host.Find("UIFormationMenu") != null, "the formation window");
            Host.Find("UIFormationMenu").SendMessage("onGoClick");
            Pump(() => Host.Find("jjcWinDialog(Clone)") != null, "the win", 60);
            Assert.True(LocalCache.Gamer.ArenaRank < before);
            Assert.Equal(LocalCache.Gamer.ArenaRank.ToString(), Label("jjcWinDialog(Clone)/rankLabel"));
            // The rise label shows the old rank minus the new one, e.g. from 20 to 12 it shows
            // "8".
            Assert.Equal((before - LocalCache.Gamer.ArenaRank).ToString(), Label("jjcWinDialog(Clone)/upRankLabel"));
            Tap("jjcWinDialog(Clone)/OKButton");
            // Closing the dialog clears the battle data and loads the village scene again.
            Pump(() => LocalCache.battleData == null && Application.loadedLevel == Scenes.FARM, "back from the fight");
        }

        [Fact]
        public void ChallengeInCooldownOrWithAnEmptyFormationIsNotSent()
        {
            EnterTown();
            StartRun();
            // Only the client cache gets a cooldown, set from the server time, so the refusal can
            // only come from the client-side check.
            LocalCache.Gamer.ArenaNextChallengeTime = LocalCache.Server.ServerTime.AddMinutes(5);
            Tap("GridRival/objs0");
            Pump(() => Host.Find("buttonChallenge") != null, "the rival pop-up");
            Tap("buttonChallenge");
            // The cooldown text is shown and no formation window opens, so the challenge never
            // gets past the client.
            Assert.True(Shown(LanguageCache.Get("TXT_ARENACDNOTENTER")));
            Assert.Null(Host.Find("UIFormationMenu"));

            LocalCache.Gamer.ArenaNextChallengeTime = DateTime.MinValue;
            // Formation group 1 is emptied, so the go click fails the formation check.
            LocalCache.Gamer.FormationGroupList.Find(g => g.Group == 1).HeroList.Clear();
            Tap("buttonChallenge");
            Pump(() => Host.Find("UIFormationMenu") != null, "the formation window");
            Host.Find("UIFormationMenu").SendMessage("onGoClick");
            Settle();
            Assert.True(Shown(model.TxtConstants.TXT_FORMATION_INVALID));
            // No current battle on the server shows that nothing was sent.
            Assert.Null(ServerGamer.CurrentBattleInfo);
        }

        [Fact]
        public void FinishedRunGivesItsChestForTheWins()
        {
            EnterTown();
            // Wins at GlobalVar.MaxArenaWinTimes make the arena button open the chest pop-up
            // instead of the arena screen.
            lock (Game.World) ServerGamer.ArenaData.Win = GlobalVar.MaxArenaWinTimes;
            Tap("ArenaButton");
            Pump(() => Host.Find("PopArenaRewardMenu") != null, "the chest");
            Tap("PopArenaRewardMenu/pos");
            Pump(() => ServerGamer.ArenaData.Win == 0, "the reward");
            // The expected tokens are the PvPToken value of the single arena reward whose
            // CompareValue equals the maximum wins.
            int token = Game.World.Sources.List<RewardSource>().Single(r => r.Type == RewardType.Arena && r.CompareValue == GlobalVar.MaxArenaWinTimes)
                .RewardValueList.Single(v => v.Type == GameValueType.PvPToken).Value;
            Pump(() => GameValueHelper.Get(LocalCache.Gamer.ValueList, GameValueType.PvPToken) == token, "the tokens");
            Assert.Equal(token, GameValueHelper.Get(ServerGamer.ValueList, GameValueType.PvPToken));
            // Claiming the chest ends the run: wins go back to 0 and the opponent list is emptied.
            Assert.Empty(ServerGamer.ArenaData.OpponentList);
        }

        [Fact]
        public void RecordsListOneRowAChallenge()
        {
            EnterTown();
            lock (Game.World)
            {
                // Two history rows are added to the server's arena entry before the arena opens,
                // so the record list has to fetch them.
                ArenaService.Entry(Game.World, ServerGamer).HistoryList.Add(new ArenaChallengeHistory { Name = "RivalA", Rank = 7, HasWin = true, Date = DateTime.Now });
                ArenaService.Entry(Game.World, ServerGamer).HistoryList.Add(new ArenaChallengeHistory { Name = "RivalB", Rank = 9, Date = DateTime.Now });
            }
            OpenArena();
            Tap("buttonRecord");
            Pump(() => Host.Find("PopArenaRecordkList") != null, "the records");
            Assert.True(Shown("RivalA") && Shown("RivalB") && Shown("7"));
        }

        [Fact]
        public void RulesShowTheArenaTexts()
        {
            EnterTown();
            OpenArena();
            Tap("buttonRule");
            // The rules pop-up's title and body come from the language cache keys for the arena
            // rules.
            Pump(() => Label("LabelName") != string.Empty, "the rules");
            Assert.Equal(LanguageCache.Get("rules-arena-title"), Label("LabelName"));
            Assert.Equal(LanguageCache.Get("rules-arena-content"), Label("LabelDesc"));
        }

        [Fact]
        public void RankingsListTheLadderAndTheLevelAndPowerTabs()
        {
            EnterTown();
            Tap("ArenaRankButton");
            Pump(() => Host.Find("PopArenaRankList") != null, "the rankings");
            // The ladder is taken as loaded once the row named "Rival1" is shown.
            Pump(() => Shown("Rival1"), "the arena ladder");
            Assert.Equal(ArenaService.Entry(Game.World, ServerGamer).Rank + string.Empty, Label("labelSelfRank"));

            Tap("buttonTab1");
            Pump(() => LocalCache.StrengthLadderList != null && LocalCache.StrengthLadderList.Count > 0, "the power ladder");
            // The power ladder must already come sorted by CompareValue from highest to lowest.
            Assert.Equal(LocalCache.StrengthLadderList.Select(l => l.CompareValue).OrderByDescending(v => v), LocalCache.StrengthLadderList.Select(l => l.CompareValue));
            lock (Game.World) ServerGamer.CoreData.Level = Game.World.Gamers.Values.Max(g => g.Level) + 1;   // on the top LadderLength among the other tests' gamers
            Tap("buttonTab0");
            // After the level change, the level tab must list the gamer by name, which proves the
            // tab fetches a fresh ladder.
            Pump(() => LocalCache.LevelLadderList != null && LocalCache.LevelLadderList.Any(l => l.Display.GamerName == LocalCache.Gamer.Name), "the level ladder");
        }
    }
}
