/*
 * Drives the event screens through taps and label checks, then sends the same claims straight
 * through DataSender to show that repeats change nothing. Each test starts in the town, either
 * through OpenEvents for the ActiveSPButton screen or by tapping ActiveSPOpenButton for the launch
 * events. Results are checked both on screen labels and on ServerGamer's money and item totals.
 * Totals are taken before and after every claim, so a refused request shows as an unchanged sum
 * after Settle. The Engine collection keeps these tests from running in parallel with others in
 * that collection, since they read static state such as ServerGamer.
 */
using System.Linq;
using COTK.Controllers;
using CYMEZO.Game;
using DrasaNia.Framework;
using model;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The event screen from the village: the login reward and the daily lucky draw,
    /// and the claims the server refuses (a day claimed twice, another day, a second draw the same
    /// day, a claim with no draw).
    /// </summary>
    [Collection("Engine")]
    public class ActivityTests : Play
    {
        /// <summary>
        /// Activity IDs as passed to the DataSender requests below; DailyDrawActivity is used only
        /// with ClaimOnce for the free draw's reward.
        /// </summary>
        private const int LoginActivity = 7;
        private const int DrawActivity = 8;
        private const int ChargeActivity = 10;
        private const int LaunchLoginActivity = 16;
        private const int DailyDrawActivity = 2;

        /// <summary>
        /// The first tab must read "Login Gift"; every events-screen test relies on starting from
        /// it.
        /// </summary>
        private void OpenEvents()
        {
            EnterTown();
            Tap("ActiveSPButton");
            Pump(() => Label("LabelTitle") == "Login Gift", "the login reward tab");
        }

        /// <summary>
        /// Reads ServerGamer's values rather than the client's LocalCache.Gamer, so money checks go
        /// by the stored total and not by what the screen shows.
        /// </summary>
        private static int ServerMoney { get { return GameValueHelper.Get(ServerGamer.ValueList, GameValueType.Money); } }

        /// <summary>
        /// Sums Number over all stacks, so a stack of 3 adds 3 and a draw of several units raises
        /// the total by that many.
        /// </summary>
        private static int ServerItems { get { return ServerGamer.ItemData.ItemList.Sum(i => i.Number); } }

        /// <summary>A tapped claim shows its reward taken in one reward box and gives its money; the same claim sent again gives nothing.</summary>
        private static void ClaimOnce(string claim, string label, int activityID, int money)
        {
            int before = ServerMoney;
            Tap(claim);
            Pump(() => Label(label) == TxtConstants.TXT_REWARDALREADYGET, "the reward taken");
            Pump(() => Host.Find("UIRewardBox") != null, "the reward box");
            Tap("UIRewardBox/buttonCenter");
            // The tap on the center button must close the box within Settle(30), or the
            // Assert.Null below fails.
            Settle(30);
            Assert.Null(Host.Find("UIRewardBox"));
            Assert.Equal(before + money, ServerMoney);
            // The repeat uses index 1 for the same activity; with before 100000 and money 1000 the
            // total must stay at 101000 after it.
            DataSender.GetSpecialActivityReward(activityID, 1);
            Settle(60);
            Assert.Equal(before + money, ServerMoney);
        }

        [Fact]
        public void LoginRewardOfTheDayIsClaimedOnceAndShown()
        {
            OpenEvents();
            Assert.Equal("Login Day 1", Label("loginItem(Clone)/objs1"));
            int money = ServerMoney;

            // Tapping the day row claims it: money rises by 1000, and the reward box appears as
            // the row's label changes.
            Tap("loginItem(Clone)/objs2");
            Pump(() => Host.Find("UIRewardBox") != null, "the reward box");
            Pump(() => Label("loginItem(Clone)/objs2/objs0") == TxtConstants.TXT_REWARDALREADYGET, "the claimed day");
            Assert.Equal(money + 1000, ServerMoney);
            // The silver label check holds only if ServerMoney started at 100000.
            Assert.Equal("101000", Label("labelSilver"));

            // Two direct requests for indexes 0 and 1 of the login activity; neither may add to
            // the 1000 already given.
            DataSender.GetContinuousLoginReward(LoginActivity, 0);
            DataSender.GetContinuousLoginReward(LoginActivity, 1);
            Settle(60);
            Assert.Equal(money + 1000, ServerMoney);
        }

        [Fact]
        public void LuckyDrawGivesOneItemOnceADay()
        {
            OpenEvents();
            // The lucky draw is the second tab; items is taken before the draw so that the gain
            // can be measured.
            Tap("tabButton1");
            Pump(() => Label("LabelTitle") == "Lucky Draw", "the lucky draw tab");
            int items = ServerItems;

            Tap("btnGacha");
            Pump(() => Host.Find("PopDailyGachaRewardMenu") != null, "the draw pop-up");
            Settle(60);
            Tap("PopDailyGachaRewardMenu/pos");
            Pump(() => Host.Find("PopDailyGachaRewardMenu") == null, "the draw pop-up closed");
            DataSender.GetDailyGachaReward(DrawActivity);  // what the claim button sends
            Pump(() => Host.Find("UIRewardBox") != null, "the reward box");
            Pump(() => ServerItems > items, "the drawn item in the bag");
            int drawn = ServerItems - items;
            // The gain counts units across all stacks, so it must be between 1 and 3.
            Assert.Contains(drawn, new[] { 1, 2, 3 });

            // A second draw and claim on the same day must leave the total at items + drawn.
            DataSender.DailyGacha(DrawActivity);
            DataSender.GetDailyGachaReward(DrawActivity);
            Settle(60);
            Assert.Equal(items + drawn, ServerItems);
        }

        [Fact]
        public void TopUpGiftsListTheirStepsAndGiveOnlyTheReachedOnesOnce()
        {
            OpenEvents();
            Tap("tabButton2");
            Pump(() => Label("LabelTitle") == "Top-up Gifts", "the top-up tab");
            Assert.Equal("100", Label("chargeItem(Clone)/objs1"));
            Assert.True(Shown("500"));
            Assert.Equal("0", Label("LabelChargeNum"));
            int money = ServerMoney;
            // With LabelChargeNum at 0 no step is reached, so a claim with index -1 must pay
            // nothing.
            DataSender.GetSpecialActivityReward(ChargeActivity, -1);
            Settle(60);
            Assert.Equal(money, ServerMoney);

            // Setting the group 1 objective's Status to 100 reaches the first step; the change is
            // made inside the lock on Game.World.
            lock (Game.World)
            {
                ServerGamer.SpecialActivityData.ProgressList.First(p => p.SourceID == ChargeActivity && p.Group == 1).ObjectiveList[0].Status = 100;
            }
            // The -1 claim must now pay 5000 for the reached step; the group 1 claim that follows
            // must leave money at money + 5000.
            DataSender.GetSpecialActivityReward(ChargeActivity, -1);
            Pump(() => ServerMoney == money + 5000, "the first step's reward");
            DataSender.GetSpecialActivityReward(ChargeActivity, 1);
            Settle(60);
            Assert.Equal(money + 5000, ServerMoney);
            Tap("closeButton");
            Pump(() => Host.Find("UIActiveSPMenu") == null, "the events screen closed");
        }

        [Fact]
        public void EventRewardsListTheOtherActivitiesAndADrawsRewardIsClaimedOnce()
        {
            OpenEvents();
            DataSender.Gacha(2);  // what the free gem draw sends: the daily draw activity's objective
            // The claim row is checked only once RewardID 201 is in the client's reward list, so
            // the tab is opened with the reward already there.
            Pump(() => LocalCache.Gamer.RewardList.Any(r => r.RewardID == 201), "the draw's reward waiting");
            Tap("tabButton4");
            Pump(() => Label("LabelTitle") == "Event Rewards" && Label("rewardGrid/1/objs0/label") == TxtConstants.TXT_REWARDGET, "the event rewards");
            Assert.NotNull(Host.Find("rewardGrid/0/objs1"));
            Assert.Null(Host.Find("rewardGrid/0/objs0"));  // the top-up gift is not reached
            // The draw's row pays 1000 once; ClaimOnce then repeats the request for
            // DailyDrawActivity and expects no change.
            ClaimOnce("rewardGrid/1/objs0", "rewardGrid/1/objs0/label", DailyDrawActivity, 1000);
        }

        [Fact]
        public void TopUpRankingTabOpensTheRankings()
        {
            OpenEvents();
            Tap("tabButton3");
            Pump(() => Label("LabelTitle") == "Top-up Ranking", "the ranking tab");
            Tap("rankButton");
            Pump(() => Host.Find("PopArenaRankList") != null, "the rankings");
        }

        [Fact]
        public void LaunchEventsShowTheirTabsAndRows()
        {
            // The launch events open on "Top-up Return"; tabs 1 and 2 switch to the daily top-up
            // and the launch login rows.
            EnterTown();
            Tap("ActiveSPOpenButton");
            Pump(() => Label("LabelTitle") == "Top-up Return", "the launch events");
            Tap("tabButton1");
            Pump(() => Label("LabelTitle") == "Daily Top-up" && Label("chargeItem(Clone)/objs1") == "60", "the daily top-up step");
            Tap("tabButton2");
            Pump(() => Label("LabelTitle") == "Launch Login" && Label("loginItem(Clone)/objs1") == "Launch Day 1", "the launch login days");
            Tap("closeButton");
            Pump(() => Host.Find("UIActiveOpenMenu") == null, "the launch events closed");
        }

        [Fact]
        public void TheLaunchLoginDayWaitsFromTheLoginAndIsTakenOnce()
        {
            EnterTown();
            Tap("ActiveSPOpenButton");
            Pump(() => Label("LabelTitle") == "Top-up Return", "the launch events");
            Tap("tabButton2");
            // Before the claim the day's row must show TXT_REWARDGET; ClaimOnce then expects 2000
            // once and nothing on the repeat.
            Pump(() => Label("loginItem(Clone)/objs2/objs0") == TxtConstants.TXT_REWARDGET, "today's reward waiting");
            ClaimOnce("loginItem(Clone)/objs2", "loginItem(Clone)/objs2/objs0", LaunchLoginActivity, 2000);
        }

        [Fact]
        public void AnnouncementsShowOnTheBoardAtEntryAndAgainFromTheGiftButtonAndTheTickerRunsTheOthers()
        {
            SkipTutorial();
            // Set after SkipTutorial and before EnterTown, because the test expects the board to
            // appear as the town is entered.
            CYMEZO.UIData.UIDataManager.getInstance().setNeedReport(true);
            EnterTown();
            Pump(() => Label("listItem(Clone)/objs1") == "Welcome", "the announcement board");
            Assert.StartsWith("Welcome, my lord.\n", Label("listItem(Clone)/objs0"));
            Pump(() => Label("LabelAnnouncement").StartsWith("The daily lucky draw"), "the news ticker");

            Tap("buttonClose");
            Pump(() => Host.Find("PopMainReportMenu") == null, "the board closed");
            // After the board is closed, GiftButton must bring it back with the same first row.
            Tap("GiftButton");
            Pump(() => Label("listItem(Clone)/objs1") == "Welcome", "the board again");
        }
    }
}
