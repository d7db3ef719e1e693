using System.Linq;
using COTK.Controllers;
using CYMEZO.Game;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Legend and tower, from the village buttons: the legend list and map, a campaign's challenge
    /// into the battle scene, its chest, reset and auto-clear; the tower's difficulty, floors, fight,
    /// chest and reset. A won battle is set as its result leaves the gamer, on the server and in
    /// the client's cache alike.
    /// </summary>
    [Collection("Engine")]
    public class LegendTowerTests : Play
    {
        const string Map = "legend1(Clone)";

        /// <summary>A won legend battle as FinishBattle leaves it: the campaigns cleared (chests shut) and the full clears.</summary>
        static void Cleared(int finishedCount, params int[] campaigns)
        {
            foreach (var list in new[] { ServerGamer.PvEData.LegendHistoryList, LocalCache.Gamer.LegendHistoryList })
            {
                list.RemoveAll(h => h.LegendID == 1);
                LegendHistory history = new LegendHistory { LegendID = 1, FinishedCount = finishedCount };
                history.CampaignHistoryList.AddRange(campaigns.Select(id => new LegendCampaignHistory { LegendCampaignID = id }));
                list.Add(history);
            }
        }

        static void OpenLegendMap()
        {
            Tap("LegendButton");
            Pump(() => Host.Find("listItem(Clone)") != null, "the legend list");
            Tap("listItem(Clone)");
            Pump(() => Label(Map + "/legendTitle/Label") != string.Empty, "the legend map");
        }

        static int Money(Gamer gamer, GameValueType type = GameValueType.Money)
        {
            return gamer.ValueList.Where(v => v.Type == type).Sum(v => v.Value);
        }

        [Fact]
        public void LegendListShowsEachLegendWithItsTextsAndResetsLeft()
        {
            EnterTown();
            Tap("LegendButton");
            Pump(() => Host.Find("listItem(Clone)") != null, "the legend list");

            Assert.Equal("Legend 1", Label("listItem(Clone)/objs0"));
            Assert.Equal("1", Label("listItem(Clone)/objs1"));
            Assert.Equal("1", Label("listItem(Clone)/objs3"));
            Assert.Equal("Hero 1的传说。", Label("listItem(Clone)/objs9"));
            Assert.Contains(ServerGamer.PvEData.WikiList, w => w.HeroID == 101);
        }

        [Fact]
        public void LegendMapOpensItsFirstCampaignOnlyAndShowsResetsLeft()
        {
            EnterTown();
            OpenLegendMap();

            Assert.Equal("Legend 1", Label(Map + "/legendTitle/Label"));
            Assert.EndsWith("1", Label(Map + "/Bottom/background/Label"));
            LegendEntrance[] entrances = Host.Find(Map).GetComponentsInChildren<LegendEntrance>();
            Assert.True(entrances.Single(e => e.EntranceID == 1).IsEnable());
            Assert.False(entrances.Single(e => e.EntranceID == 2).IsEnable());
        }

        [Fact]
        public void ChallengePaysTheCostAndLoadsTheBattleScene()
        {
            EnterTown();
            OpenLegendMap();
            int energy = ServerGamer.PvEData.Energy;
            Tap(Map + "/objs0");
            Pump(() => Label("LabelName") == "Legend 1-1", "the stage rules");
            Assert.Equal("10", Label("LabelCostNum"));

            Tap("goButton");
            Pump(() => Application.loadedLevel == Scenes.ARENA, "the battle scene");

            Assert.Equal(energy - 10, ServerGamer.PvEData.Energy);
            Assert.Equal(energy - 10, LocalCache.Gamer.Energy);
            Assert.Equal(11, ServerGamer.CurrentBattleInfo.Var.LegendCampaignID);
            Assert.Equal(BattleType.Legend, ServerGamer.CurrentBattleInfo.Type);
            Assert.Equal(ServerGamer.CurrentBattleInfo.UniqueID, LocalCache.battleData.battleResult.BattleID);
        }

        [Fact]
        public void ChallengeWithoutEnoughEnergyOrItsRequiredCampaignIsRefused()
        {
            EnterTown();
            OpenLegendMap();
            ServerGamer.PvEData.Energy = 5;
            Tap(Map + "/objs0");
            Pump(() => Label("LabelName") == "Legend 1-1", "the stage rules");
            Tap("goButton");
            Pump(() => Host.Find("UIGeneralMsgBox") != null, "the error box");
            Assert.EndsWith("资源不足", Label("stringDesc"));
            Assert.Equal(5, ServerGamer.PvEData.Energy);
            Assert.Null(ServerGamer.CurrentBattleInfo);

            ServerGamer.PvEData.Energy = 50;
            DataSender.EnterLegend(12, LocalCache.Gamer.CurrentFormationID);  // 12 requires 11
            Settle();
            Assert.Null(ServerGamer.CurrentBattleInfo);
            Assert.Equal(50, ServerGamer.PvEData.Energy);
        }
    }
}
