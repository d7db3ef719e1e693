/*
 * Covers quests, the sign-in calendar and the reward centre's tabs. The tests go in through
 * village buttons, and they also call DataSender requests directly to check that repeated or
 * invalid requests change nothing on the server. Reach and direct edits of ServerGamer set up
 * progress without playing. The checks compare the client's LocalCache with the server's record.
 * Quest rows are found by names such as 1-0 and 1-1, the first and second rows of the list shown.
 */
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
    /// Quests from the village, sign-in and the reward centre, and the reward
    /// displays, with the requests refused for a quest not held or done before.
    /// </summary>
    [Collection("Engine")]
    public class QuestTests : Play
    {
        /// <summary>
        /// When reached is set, that quest is completed before the list opens, so its row shows a
        /// finish button.
        /// </summary>
        private void OpenQuests(string button, int reached = 0)
        {
            EnterTown();
            if (reached > 0)
            {
                Reach(reached);
            }
            Tap(button);
            Pump(() => Host.Find("1-0") != null, "the quest rows");
        }

        /// <summary>Marks a quest's objectives reached on the server and pushes the renewal, as the game does.</summary>
        private static void Reach(int questID)
        {
            lock (Game.World)
            {
                // Single throws unless exactly one held progress entry has this id, so the quest
                // must already be held.
                QuestProgress quest = ServerGamer.QuestData.ProgressList.Single(q => q.SourceID == questID);
                quest.ObjectiveList.ForEach(o => o.Status = o.MaxStatus);
                // The renewal message is built from the quest and the code of its first objective,
                // then pushed to the client.
                Game.Push(ServerGamer, QuestService.Renew(quest, quest.ObjectiveList[0].Code));
            }
            Pump(() => ObjectiveHelper.HasCompleted(LocalCache.Gamer.QuestList.Single(q => q.SourceID == questID)), "the renewed objective");
        }

        private static bool BoxShows(string text)
        {
            GameObject box = Host.Find("UIRewardBox");
            // Only active labels count, so a hidden label with the same text does not match.
            return box != null && box.GetComponentsInChildren<UILabel>().Any(l => l.gameObject.activeInHierarchy && l.text == text);
        }

        [Fact]
        public void QuestScreenListsMainThenDailyQuestsWithTheirProgress()
        {
            OpenQuests("QuestButton");
            // The main tab shows one quest, First Battle at 0/1. The daily tab shows Daily Battles
            // at 0/3, then Daily Gacha.
            Assert.Equal("First Battle", Label("1-0/QuestName"));
            Assert.Equal("0/1", Label("1-0/LabelProgress"));
            Assert.Null(Host.Find("1-1"));

            Tap("tabBtn1");
            Pump(() => Label("1-0/QuestName") == "Daily Battles", "the daily quests");
            Assert.Equal("Daily Gacha", Label("1-1/QuestName"));
            Assert.Equal("0/3", Label("1-0/LabelProgress"));
        }

        [Fact]
        public void ADrawCountsForTheDailyGachaQuest()
        {
            EnterTown();
            Tap("GachaButton");
            Pump(() => Label("labelGemOnce") != string.Empty, "the recruit screen");
            Tap("btnGachaGem");
            // One gem draw completes quest 102, whose objective status is then 1 on the server.
            Pump(() => ObjectiveHelper.HasCompleted(LocalCache.Gamer.QuestList.Single(q => q.SourceID == 102)), "the quest's progress");
            Assert.Equal(1, ServerGamer.QuestData.ProgressList.Single(q => q.SourceID == 102).ObjectiveList[0].Status);
        }

        [Fact]
        public void FinishingAQuestGivesItsRewardShowsItAndAcceptsTheNextQuest()
        {
            OpenQuests("QuestButton", 1);
            Assert.NotNull(Host.Find("1-0/ButtonFinish"));

            Assert.Equal("完成第一场战斗。", Label("1-0/QuesDesc"));
            Tap("1-0/ButtonFinish");
            // The reward box shows 500 money as the multiplication sign followed by the amount,
            // along with a plain 50.
            Pump(() => BoxShows(TxtConstants.MULTIPLICATION + 500), "the reward box with the money");
            Assert.True(BoxShows("50"));
            Tap("buttonCenter");
            Pump(() => Host.Find("UIRewardBox") == null, "the reward box to close");
            // The next quest, Level Up, shows its progress as the current level over 5.
            Pump(() => Label("1-0/QuestName") == "Level Up", "the next quest");

            Assert.Equal(StartMoney + 500, LocalCache.Gamer.GetGameValue(GameValueType.Money));
            Assert.Equal(StartMoney + 500, GameValueHelper.Get(ServerGamer.ValueList, GameValueType.Money));
            Assert.Contains(1, LocalCache.Gamer.QuestHistoryList);
            Assert.Equal(ServerGamer.CoreData.Exp, LocalCache.Gamer.Exp);
            Assert.Equal(ServerGamer.CoreData.Level + "/5", Label("1-0/LabelProgress"));
        }

        [Fact]
        public void ForwardOpensTheQuestsTargetScreen()
        {
            OpenQuests("DailyQuestButton");
            Assert.Equal("Daily Gacha", Label("1-1/QuestName"));

            Tap("1-1/ButtonForward");
            Pump(() => Label("labelGemOnce") != string.Empty, "the recruit screen");
        }

        [Fact]
        public void AQuestDoneBeforeOrNotHeldOrNotReachedOrOutOfItsHoursIsRefused()
        {
            OpenQuests("QuestButton", 1);
            Tap("1-0/ButtonFinish");
            Pump(() => LocalCache.Gamer.QuestHistoryList.Contains(1), "the finished quest");
            int money = GameValueHelper.Get(ServerGamer.ValueList, GameValueType.Money);

            // Four direct requests: quest 1 again after it is done, 101 held but not reached, 999
            // not held, and 103, which depends on the time of day.
            QuestProgress again = new QuestProgress { SourceID = 1 };
            COTK.Controllers.DataSender.CompleteQuest(again);
            COTK.Controllers.DataSender.CompleteQuest(new QuestProgress { SourceID = 101 });
            COTK.Controllers.DataSender.CompleteQuest(new QuestProgress { SourceID = 999 });
            COTK.Controllers.DataSender.CompleteQuest(new QuestProgress { SourceID = 103 });
            Settle(60);
            double minutes = System.DateTime.Now.TimeOfDay.TotalMinutes;
            // Quest 103 is accepted only between minutes 720 and 840 of the day, from 12:00 to
            // 14:00 local time, so the expectation follows the clock.
            Assert.Equal(minutes > 720 && minutes < 840, ServerGamer.QuestData.QuestHistory.Contains(103));

            // None of the refusals pays money. Quest 1 is recorded only once, and 101 stays in
            // progress.
            Assert.Equal(money, GameValueHelper.Get(ServerGamer.ValueList, GameValueType.Money));
            Assert.Equal(1, ServerGamer.QuestData.QuestHistory.Count(q => q == 1));
            Assert.DoesNotContain(101, ServerGamer.QuestData.QuestHistory);
            Assert.Contains(101, ServerGamer.QuestData.ProgressList.Select(q => q.SourceID));
        }
    
        /// <summary>
        /// Day of the year as month × 100 + day, for example month 5 day 3 gives 503.
        /// </summary>
        private static int Today { get { System.DateTime now = System.DateTime.Now; return now.Month * 100 + now.Day; } }

        private static int ServerItems(int itemID)
        {
            // Sums every entry of the item, since one item can be split across several stacks.
            return ServerGamer.ItemData.ItemList.Where(i => i.ItemID == itemID).Sum(i => i.Number);
        }

        [Fact]
        public void SigningInTodayGivesTheDaysRewardAndMarksTheDay()
        {
            EnterTown();
            Tap("ActiveButton");
            Pump(() => Host.Find("item0") != null, "the sign-in calendar");
            // The first day's reward is 1000 money, and signing also adds one item 401 on the
            // server and on the client.
            Assert.Equal("x1000", Label("item0/objs2"));
            int items = ServerItems(401);

            Tap("item0");
            Pump(() => Host.Find("UIRewardBox") != null, "the reward box");
            // ContinueSignDay holds month × 100 + the days signed this month, so the first sign
            // gives month × 100 + 1.
            int firstDay = System.DateTime.Now.Month * 100 + 1;
            Assert.Equal(firstDay, LocalCache.Gamer.ContinueSignDay);
            Assert.Equal(Today, LocalCache.Gamer.LastSignDay);
            Assert.Equal(StartMoney + 1000, LocalCache.Gamer.GetGameValue(GameValueType.Money));
            Assert.Equal(items + 1, ServerItems(401));
            Assert.Equal(ServerItems(401), LocalCache.Gamer.ItemList.Where(i => i.ItemID == 401).Sum(i => i.Number));
        }

        [Fact]
        public void AnotherDaysCellPreviewsItsRewardAndItsVIPButtonLeadsToGems()
        {
            EnterTown();
            Tap("ActiveButton");
            Pump(() => Host.Find("item1") != null, "the sign-in calendar");

            // Tapping another day's cell only previews its reward. Day two gives 2000 money and is
            // doubled at VIP 3.
            Tap("item1");
            Pump(() => Label("LabelIconName") != string.Empty, "the day's reward");
            Assert.EndsWith("x2000", Label("LabelIconName"));
            Assert.Equal("3", Label("LabelVip"));
            Assert.NotNull(Host.Find("btnVip"));

            Tap("btnVip");
            Pump(() => Host.Find("UIIconMessageBox") == null, "the preview to close");
        }

        [Fact]
        public void ADayIsSignedOnceOrTwiceAtTheVIPLevelItsRewardNames()
        {
            EnterTown();
            int month = System.DateTime.Now.Month * 100;
            COTK.Controllers.DataSender.Sign();
            Pump(() => LocalCache.Gamer.LastSignDay == Today, "the first sign");
            int money = GameValueHelper.Get(ServerGamer.ValueList, GameValueType.Money);
            // A second sign on the same day is refused: money and the day count do not change.
            COTK.Controllers.DataSender.Sign();
            Settle(60);
            Assert.Equal(money, GameValueHelper.Get(ServerGamer.ValueList, GameValueType.Money));
            Assert.Equal(month + 1, ServerGamer.ExtraData.ContinueSignDay);

            lock (Game.World)
            {
                // Clearing LastSignDay allows a new sign, and VIP 3 allows two signs on one day.
                // Three calls then give two rewards of 2000, the third call is refused, and the
                // day count reaches 2.
                ServerGamer.ExtraData.LastSignDay = 0;
                ServerGamer.VIPData.Level = 3;
            }
            for (int i = 0; i < 3; i++)
            {
                COTK.Controllers.DataSender.Sign();
                Settle(60);
            }
            Assert.Equal(month + 2, ServerGamer.ExtraData.ContinueSignDay);
            Assert.Equal(2, ServerGamer.ExtraData.DailySignRewardTimes);
            Assert.Equal(money + 2 * 2000, GameValueHelper.Get(ServerGamer.ValueList, GameValueType.Money));
        }

        [Fact]
        public void TheCalendarKeepsItsPlaceWhenItsTabIsShownAgain()
        {
            EnterTown();
            int days = System.DateTime.Now.Month * 100 + 20;   // twenty days signed: the list opens a row of days further down
            lock (Game.World)
            {
                ServerGamer.ExtraData.ContinueSignDay = days;
            }
            LocalCache.Gamer.ContinueSignDay = days;
            Tap("ActiveButton");
            Pump(() => Host.Find("item0") != null, "the sign-in calendar");
            Settle();
            // The list's y position after opening must be the same after switching to another tab
            // and back.
            Transform list = Host.Find("UISigninMenu").GetComponent<UISigninMenu>().signinList.transform;
            float y = list.localPosition.y;

            Tap("tabButton1");
            Settle();
            Tap("tabButton0");
            Settle();
            Assert.Equal(y, list.localPosition.y);
        }
    
        [Fact]
        public void TheOnlineRewardCountsDownIsRefusedEarlyAndIsTakenWhenDue()
        {
            EnterTown();
            Tap("RewardButton");
            // The first online reward counts down from ten minutes, so the label starts with
            // "09:".
            Pump(() => Label("onlineItems0/objs2").StartsWith("09:"), "the online reward's countdown");
            int money = GameValueHelper.Get(ServerGamer.ValueList, GameValueType.Money);

            // Asking for reward 21 before it is due pays nothing and leaves the day's count at 0.
            COTK.Controllers.DataSender.GetOnlineReward(21);
            Settle(60);
            Assert.Equal(money, GameValueHelper.Get(ServerGamer.ValueList, GameValueType.Money));
            Assert.Equal(0, ServerGamer.ActivityData.DailyOnlineRewardTimes);

            lock (Game.World)
            {
                // Adding 600 to today's online time makes the reward due. setNextOnlineReward with
                // the server time makes the client recompute its countdown and enable the take
                // button.
                ServerGamer.CoreData.TodayOnlineTime += 600;
            }
            CYMEZO.UIData.UIDataManager.getInstance().setNextOnlineReward(LocalCache.Server.ServerTime);
            Pump(() => Host.Find("onlineItems0/objs4").GetComponent<BoxCollider>().enabled, "the reward to be due");
            Tap("onlineItems0/objs4");
            Pump(() => Host.Find("UIRewardBox") != null, "the reward box");
            Assert.Equal(money + 500, GameValueHelper.Get(ServerGamer.ValueList, GameValueType.Money));
            Assert.Equal(1, LocalCache.Gamer.DailyOnlineRewardTimes);
            // After the first reward, the next countdown starts at 30 minutes.
            Pump(() => Label("onlineItems0/objs2") == "30:00" || Label("onlineItems0/objs2").StartsWith("29:"), "the next reward's countdown");
        }
    
        [Fact]
        public void AReachedLevelRewardIsTakenOnceFromTheLevelTab()
        {
            EnterTown();
            lock (Game.World)
            {
                ServerGamer.CoreData.Level = 5;
                // Raising the level to 5 and running LevelUp grants level reward 11, which is
                // pushed to the client.
                QuestService.LevelUp(Game.World, ServerGamer).ForEach(m => Game.Push(ServerGamer, m));
            }
            Pump(() => LocalCache.Gamer.RewardList.Any(r => r.RewardID == 11), "the level reward");
            Tap("RewardButton");
            Pump(() => Host.Find("tabButton4") != null, "the reward centre");
            Tap("tabButton4");
            Pump(() => Label("LabelLevel") == "5", "the level tab");

            Tap("btnGetLvReward");
            Pump(() => Host.Find("UIRewardBox") != null, "the reward box");
            // Reward 11 pays 100 gems and then leaves the client's reward list.
            Assert.Equal(StartGems + 100, GameValueHelper.Get(ServerGamer.ValueList, GameValueType.RMB));
            Pump(() => !LocalCache.Gamer.RewardList.Any(r => r.RewardID == 11), "the reward to go");

            // Asking for the same reward again pays nothing, and LevelUp grants nothing more for
            // the same level.
            COTK.Controllers.DataSender.GetReward(11);
            Settle(60);
            Assert.Equal(StartGems + 100, GameValueHelper.Get(ServerGamer.ValueList, GameValueType.RMB));
            lock (Game.World)
            {
                Assert.Empty(QuestService.LevelUp(Game.World, ServerGamer));
            }
        }
    
        [Fact]
        public void TheVipDailyBuyTabShowsItsAllowanceAndBuysFromItsShop()
        {
            EnterTown();
            Tap("RewardButton");
            Pump(() => Host.Find("tabButton6") != null, "the reward centre");
            Tap("tabButton6");
            Pump(() => !string.IsNullOrEmpty(Label("kickItem/objs1")), "the daily buy tab");
            // Buying from the VIP daily tab lowers the first sale's stack by one and puts the item
            // on the server.
            ShopSale sale = LocalCache.Gamer.ShopList.Find(s => s.ShopID == MenuData.KICK_SHOP).SaleList[0];
            int stack = sale.Stack;
            Tap("kickBuyButton");
            Pump(() => LocalCache.Gamer.ShopList.Find(s => s.ShopID == MenuData.KICK_SHOP).SaleList[0].Stack == stack - 1, "the purchase");
            Assert.True(ServerItems(sale.ItemID) > 0);
        }

        [Fact]
        public void ACDKeyGivesItsRewardOnceAndAnUnknownKeyNothing()
        {
            string code = "GIFT" + System.Guid.NewGuid().ToString("N").Substring(0, 8);
            lock (Game.World)
            {
                // The key maps to reward 11, which pays 100 gems.
                Game.World.CDKeys[code] = 11;
            }
            EnterTown();
            Tap("RewardButton");
            Pump(() => Host.Find("tabButton3") != null, "the reward centre");
            Tap("tabButton3");
            Type("LabelExchange", code);

            Tap("exchangeButton");
            Pump(() => Host.Find("UIRewardBox") != null, "the reward box");
            Assert.Equal(StartGems + 100, GameValueHelper.Get(ServerGamer.ValueList, GameValueType.RMB));
            Pump(() => LocalCache.Gamer.GetGameValue(GameValueType.RMB) == StartGems + 100, "the gems");

            // Using the key a second time and using an unknown key both leave the gems unchanged.
            COTK.Controllers.DataSender.GetExchangeReward(code);
            COTK.Controllers.DataSender.GetExchangeReward("NO-SUCH-KEY");
            Settle(60);
            Assert.Equal(StartGems + 100, GameValueHelper.Get(ServerGamer.ValueList, GameValueType.RMB));
        }
    
        [Fact]
        public void TheResourceNoticeShowsItsAmountAndCloses()
        {
            EnterTown();
            Tap("GetRewardButton");
            // The resource notice shows 112 with the Wine resource's icon, and its close button
            // removes it.
            Pump(() => Label("LabelRewardGet") == "112", "the resource notice");
            Assert.Equal(MenuData.ResName[(int)GameValueType.Wine], Host.Find("ResIcon").GetComponent<UISprite>().spriteName);

            Tap("closeButton");
            Pump(() => Host.Find("PopMainGetRewardMenu") == null, "the notice to close");
        }
    }
}
