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
    /// Quests from the village (Q1-Q3), sign-in and the reward centre (SI1-SI7), and the reward
    /// displays (R1-R3), with the requests refused for a quest not held or done before.
    /// </summary>
    [Collection("Engine")]
    public class QuestTests : Play
    {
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
                QuestProgress quest = ServerGamer.QuestData.ProgressList.Single(q => q.SourceID == questID);
                quest.ObjectiveList.ForEach(o => o.Status = o.MaxStatus);
                Game.Push(ServerGamer, QuestService.Renew(quest, quest.ObjectiveList[0].Code));
            }
            Pump(() => ObjectiveHelper.HasCompleted(LocalCache.Gamer.QuestList.Single(q => q.SourceID == questID)), "the renewed objective");
        }

        [Fact]
        public void QuestScreenListsMainThenDailyQuestsWithTheirProgress()
        {
            OpenQuests("QuestButton");
            Assert.Equal("First Battle", Label("1-0/QuestName"));
            Assert.Equal("0/1", Label("1-0/LabelProgress"));
            Assert.Null(Host.Find("1-1"));

            Tap("tabBtn1");
            Pump(() => Label("1-0/QuestName") == "Daily Battles", "the daily quests");
            Assert.Equal("Daily Gacha", Label("1-1/QuestName"));
            Assert.Equal("0/3", Label("1-0/LabelProgress"));
        }

        [Fact]
        public void FinishingAQuestGivesItsRewardShowsItAndAcceptsTheNextQuest()
        {
            OpenQuests("QuestButton", 1);
            Assert.NotNull(Host.Find("1-0/ButtonFinish"));

            Tap("1-0/ButtonFinish");
            Pump(() => Host.Find("UIRewardBox") != null, "the reward box");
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
        public void AQuestDoneBeforeOrNotHeldOrNotReachedIsRefused()
        {
            OpenQuests("QuestButton", 1);
            Tap("1-0/ButtonFinish");
            Pump(() => LocalCache.Gamer.QuestHistoryList.Contains(1), "the finished quest");
            int money = GameValueHelper.Get(ServerGamer.ValueList, GameValueType.Money);

            QuestProgress again = new QuestProgress { SourceID = 1 };
            COTK.Controllers.DataSender.CompleteQuest(again);
            COTK.Controllers.DataSender.CompleteQuest(new QuestProgress { SourceID = 101 });
            COTK.Controllers.DataSender.CompleteQuest(new QuestProgress { SourceID = 999 });
            Settle(60);

            Assert.Equal(money, GameValueHelper.Get(ServerGamer.ValueList, GameValueType.Money));
            Assert.Equal(1, ServerGamer.QuestData.QuestHistory.Count(q => q == 1));
            Assert.DoesNotContain(101, ServerGamer.QuestData.QuestHistory);
            Assert.Contains(101, ServerGamer.QuestData.ProgressList.Select(q => q.SourceID));
        }
    }
}
