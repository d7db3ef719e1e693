/*
 * Runs the legend and tower screens from the village through to battle and back, then checks the
 * outcome on both the server gamer and the client's LocalCache. Cleared and Climbed set up a
 * history of won battles directly on both sides, so a test can start partway through a campaign or
 * tower run without fighting. Along the way the tests cover the costs, chests and daily resets,
 * and send raw DataSender requests to show that the server refuses what the UI would not allow.
 * The tower helpers find floor rows by position in the level menu's grid; on each row, objs[0] is
 * the chest and objs[1] opens the floor brief.
 */
using System.Linq;
using COTK.Controllers;
using CYMEZO.Game;
using GameServer;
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
        /// <summary>
        /// The legend map's instance name; it prefixes every path looked up on the map.
        /// </summary>
        const string Map = "legend1(Clone)";

        /// <summary>Won legend battles as FinishBattle leaves them: the campaigns cleared and the full clears; chests opened or shut.</summary>
        static void Cleared(int finishedCount, bool chestsOpen, params int[] campaigns)
        {
            // Both lists get the same history so that the server and the client agree. Otherwise
            // the UI would show one state and the server would act on another.
            foreach (var list in new[] { ServerGamer.PvEData.LegendHistoryList, LocalCache.Gamer.LegendHistoryList })
            {
                // Removes any earlier history for legend 1, so repeated calls replace it rather
                // than stacking entries.
                list.RemoveAll(h => h.LegendID == 1);
                LegendHistory history = new LegendHistory { LegendID = 1, FinishedCount = finishedCount };
                // For example, Cleared(1, true, 11, 12) records one full clear with campaigns 11
                // and 12 done and both chests already claimed.
                history.CampaignHistoryList.AddRange(campaigns.Select(id => new LegendCampaignHistory { LegendCampaignID = id, HasRewarded = chestsOpen }));
                list.Add(history);
            }
        }

        static void OpenLegendMap()
        {
            Tap("LegendButton");
            Pump(() => Host.Find("listItem(Clone)") != null, "the legend list");
            Tap("listItem(Clone)");
            // The map counts as open once its title label has text.
            Pump(() => Label(Map + "/legendTitle/Label") != string.Empty, "the legend map");
        }

        static int Money(System.Collections.Generic.List<GameValue> values, GameValueType type = GameValueType.Money)
        {
            // Adds up every entry of the given type. It returns 0 when there is none, so it also
            // works for gems (RMB) and tower tokens that may be missing.
            return values.Where(v => v.Type == type).Sum(v => v.Value);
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
            // Opening the legend list records hero 101 in the server's wiki list.
            Assert.Contains(ServerGamer.PvEData.WikiList, w => w.HeroID == 101);
        }

        [Fact]
        public void LegendMapOpensItsFirstCampaignOnlyAndShowsResetsLeft()
        {
            EnterTown();
            OpenLegendMap();

            Assert.Equal("Legend 1", Label(Map + "/legendTitle/Label"));
            // The reset counter at the bottom ends in the 1 reset left for today.
            Assert.EndsWith("1", Label(Map + "/Bottom/background/Label"));
            LegendEntrance[] entrances = Host.Find(Map).GetComponentsInChildren<LegendEntrance>();
            // Campaign 1 is open from the start; campaign 2 stays locked until campaign 1 is
            // cleared.
            Assert.True(entrances.Single(e => e.EntranceID == 1).IsEnable());
            Assert.False(entrances.Single(e => e.EntranceID == 2).IsEnable());
        }

        [Fact]
        public void ChallengePaysTheCostAndLoadsTheBattleScene()
        {
            EnterTown();
            OpenLegendMap();
            int energy = ServerGamer.PvEData.Energy;
            // objs0 is the first campaign on the map; its rules popup is titled Legend 1-1.
            Tap(Map + "/objs0");
            Pump(() => Label("LabelName") == "Legend 1-1", "the stage rules");
            Assert.Equal("10", Label("LabelCostNum"));

            Tap("goButton");
            Pump(() => Application.loadedLevel == Scenes.ARENA, "the battle scene");

            // The 10 energy shown in the rules is taken on the server, and the client cache is
            // updated the same way.
            Assert.Equal(energy - 10, ServerGamer.PvEData.Energy);
            Assert.Equal(energy - 10, LocalCache.Gamer.Energy);
            // The first campaign of legend 1 is stored as campaign ID 11.
            Assert.Equal(11, ServerGamer.CurrentBattleInfo.Var.LegendCampaignID);
            Assert.Equal(BattleType.Legend, ServerGamer.CurrentBattleInfo.Type);
            // The client's battle result must carry the server battle's ID so that the finish can
            // be matched to it.
            Assert.Equal(ServerGamer.CurrentBattleInfo.UniqueID, LocalCache.battleData.battleResult.BattleID);
        }

        [Fact]
        public void AWonLegendFightsOkReturnsToThatLegendsMap()
        {
            EnterTown();
            OpenLegendMap();
            Tap(Map + "/objs0");
            Pump(() => Label("LabelName") == "Legend 1-1", "the stage rules");
            Tap("goButton");
            // The battle runs on its own until the win dialog appears, which is why this wait is
            // given a longer limit.
            Pump(() => Host.Find("legendWinDialog(Clone)") != null, "the win", 60);
            Tap("OKButton");
            // OK leaves the arena for the village scene, with this legend's map reopened rather
            // than the plain village.
            Pump(() => Application.loadedLevel == Scenes.FARM && Label(Map + "/legendTitle/Label") == "Legend 1", "the legend's map again", 40);
        }

        [Fact]
        public void ChallengeWithoutEnoughEnergyOrItsRequiredCampaignIsRefused()
        {
            EnterTown();
            OpenLegendMap();
            // Set directly on the server below the cost of 10, while the client's cache still
            // shows the old energy and lets the tap through.
            ServerGamer.PvEData.Energy = 5;
            Tap(Map + "/objs0");
            Pump(() => Label("LabelName") == "Legend 1-1", "the stage rules");
            Tap("goButton");
            Pump(() => Host.Find("UIGeneralMsgBox") != null, "the error box");
            // The error text's ending, and the energy left untouched, show that the server refused
            // the request.
            Assert.EndsWith("资源不足", Label("stringDesc"));
            Assert.Equal(5, ServerGamer.PvEData.Energy);
            Assert.Null(ServerGamer.CurrentBattleInfo);

            ServerGamer.PvEData.Energy = 50;
            // Sent without the UI. Campaign 11 has never been cleared here, so the server must
            // refuse 12 and take no energy.
            DataSender.EnterLegend(12, LocalCache.Gamer.CurrentFormationID);  // 12 requires 11
            Settle();
            Assert.Null(ServerGamer.CurrentBattleInfo);
            Assert.Equal(50, ServerGamer.PvEData.Energy);
        }
            [Fact]
        public void ClearedCampaignsChestOpensOnceWithItsRewards()
        {
            EnterTown();
            // Campaign 11 is cleared but its chest has not been claimed; opening the map should
            // claim it without any tap.
            Cleared(0, false, 11);
            int money = Money(ServerGamer.ValueList);
            OpenLegendMap();
            Pump(() => LocalCache.Gamer.LegendHistoryList[0].CampaignHistoryList[0].HasRewarded, "the chest");
            Pump(() => Host.Find("UIRewardBox") != null, "the reward box");

            // The chest pays 200 money and item 421, on the server and in the cache alike.
            Assert.Equal(money + 200, Money(ServerGamer.ValueList));
            Assert.Equal(money + 200, Money(LocalCache.Gamer.ValueList));
            Assert.Contains(ServerGamer.ItemData.ItemList, i => i.ItemID == 421);
            Assert.Equal(ServerGamer.ItemData.ItemList.Single(i => i.ItemID == 421).Number, LocalCache.Gamer.ItemList.Find(i => i.ItemID == 421).Number);

            // A second claim on the same chest, sent directly, must pay nothing more.
            DataSender.OpenLegendCampaignChest(11);
            Settle();
            Assert.Equal(money + 200, Money(ServerGamer.ValueList));
        }
            [Fact]
        public void ResetClearsTheCampaignsWithinTheDailyResets()
        {
            EnterTown();
            // One full clear with both campaigns done, which lets the map offer a reset.
            Cleared(1, true, 11, 12);
            OpenLegendMap();
            Tap(Map + "/Bottom/restartBtn");
            Tap("buttonCenter");
            // The counter falls to 0 resets left once the reset has gone through.
            Pump(() => Label(Map + "/Bottom/background/Label").EndsWith("0"), "the reset map");

            LegendHistory history = ServerGamer.PvEData.LegendHistoryList.Single();
            Assert.Empty(history.CampaignHistoryList);
            Assert.Empty(LocalCache.Gamer.LegendHistoryList.Single().CampaignHistoryList);
            Assert.Equal(1, history.DailyResetTimes);
            // After the reset, campaign 1 is open again because the campaign history is empty.
            Assert.True(Host.Find(Map).GetComponentsInChildren<LegendEntrance>().Single(e => e.EntranceID == 1).IsEnable());

            Tap(Map + "/Bottom/restartBtn");  // none left: a tip, no request
            Tap("buttonCenter");
            // Sent directly as well, so the server's own daily limit is tested; the count must
            // stay at 1.
            DataSender.ResetLegend(1);
            Settle();
            Assert.Equal(1, history.DailyResetTimes);
        }

        [Fact]
        public void AutoClearPaysGemsFromItsVipLevelAndRewardsTheCampaignsLeft()
        {
            EnterTown();
            // Only campaign 11 is cleared, leaving campaign 12 for the auto-clear.
            Cleared(1, true, 11);
            int money = Money(ServerGamer.ValueList), gems = Money(ServerGamer.ValueList, GameValueType.RMB);
            // The VIP level is still below GlobalVar.AutoLegendRequireVipLevel, so the server must
            // not charge gems.
            DataSender.AutoLegend(1);  // below the VIP level
            Settle();
            Assert.Equal(gems, Money(ServerGamer.ValueList, GameValueType.RMB));

            // The VIP level is raised on both sides so that the client offers the button and the
            // server accepts it.
            ServerGamer.VIPData.Level = LocalCache.Gamer.VIPData.Level = GlobalVar.AutoLegendRequireVipLevel;
            OpenLegendMap();
            Tap(Map + "/Bottom/RushBtn");
            Pump(() => Host.Find("buttonUse") != null, "the auto-clear price");
            Tap("buttonUse");  // no coupons: the gem price
            Assert.Equal("1", Label("LabelChainCost"));
            // The second tap confirms the gem price shown as 1.
            Tap("buttonUse");
            // Two campaign histories mean that campaign 12 was added by the auto-clear.
            Pump(() => LocalCache.Gamer.LegendHistoryList.Single().CampaignHistoryList.Count == 2, "the auto-clear");
            if (Host.Find("PopShopMasterMenu") != null) Tap("PopShopMasterMenu/pos");  // the free shop's notice, queued first, goes first
            Pump(() => Host.Find("UIRewardBox") != null, "the reward box");

            // The charge is GlobalVar.AutoCampaignRMBCost. The reward is 300 money for campaign
            // 12, and that campaign's chest is marked as claimed.
            Assert.Equal(gems - GlobalVar.AutoCampaignRMBCost, Money(ServerGamer.ValueList, GameValueType.RMB));
            Assert.Equal(money + 300, Money(ServerGamer.ValueList));
            Assert.Equal(money + 300, Money(LocalCache.Gamer.ValueList));
            Assert.True(ServerGamer.PvEData.LegendHistoryList.Single().CampaignHistoryList.Exists(c => c.LegendCampaignID == 12 && c.HasRewarded));
        }
            [Fact]
        public void AutoClearWithCouponsBoughtInTheShopPaysACouponAndTheCostOfEachCampaignLeft()
        {
            EnterTown();
            Cleared(1, true, 11);
            Tap("ShopButton");  // shop 1 sells 5 rush coupons
            Pump(() => Shown("Rush Coupon"), "the shop's rows");
            // Looked up again at each call, because the purchase replaces the cached sale and its
            // HasBought flag.
            System.Func<ShopSale> sale = () => LocalCache.Gamer.ShopList.Find(s => s.ShopID == 1).SaleList.Find(s => s.ItemID == LegendTowerService.RushCouponID);
            Tap("shopItem0(Clone)#" + sale().Index);  // the rows count from 1, as the sales' Index
            Tap("confirmButton");
            Pump(() => sale().HasBought, "the sale sold out");  // the purchase's last reply, after the coupons
            Tap("PopShopMenu/closeButton");
            int energy = ServerGamer.PvEData.Energy, gems = Money(ServerGamer.ValueList, GameValueType.RMB);
            OpenLegendMap();
            Tap(Map + "/Bottom/RushBtn");
            Pump(() => Host.Find("buttonUse") != null, "the auto-clear price");
            // With a coupon on hand, the price is 10 energy for the one campaign left, plus 1
            // coupon.
            Assert.Equal("10", Label("LabelCost"));
            Assert.Equal("1", Label("LabelNum"));
            Tap("buttonUse");
            Pump(() => LocalCache.Gamer.LegendHistoryList.Single().CampaignHistoryList.Count == 2, "the auto-clear");

            Assert.Equal(energy - 10, ServerGamer.PvEData.Energy);
            // Five coupons bought minus one used leaves 4, on the server and in the client's
            // coupon lookup alike. Gems are not touched.
            Assert.Equal(4, ServerGamer.ItemData.ItemList.Single(i => i.ItemID == LegendTowerService.RushCouponID).Number);
            Assert.Equal(4, ItemHelper.getRushCoupon(LocalCache.Gamer).Number);
            Assert.Equal(gems, Money(ServerGamer.ValueList, GameValueType.RMB));
        }

        /// <summary>From the village: difficulty (the first) and the theme screen, closed.</summary>
        static void StartTowerRun()
        {
            Tap("TowerButton");
            // Waits for the difficulty rows before tapping enter on the first one.
            Pump(() => Host.Find("UITowerDifficultMenu/gridRoot/listItem(Clone)") != null, "the difficulties");
            Tap("enterButton");
            Pump(() => Host.Find("UITowerThemeMenu") != null, "the tower theme");
            // The theme screen is closed at once, so the tests do not wait for its spin.
            Tap("closeButton");
        }

        /// <summary>The floors, from the village.</summary>
        static void OpenFloors()
        {
            Tap("TowerButton");
            // Waits for all three floor rows, with the third row's number filled in, so later
            // lookups by position do not hit an unfilled grid.
            Pump(() => Host.Find("UITowerLevelMenu") != null && Floors().childCount == 3
                && Floor(2).GetComponent<UIRefrence>().objs[2].GetComponent<UILabel>().text == "3", "the floors");
        }

        /// <summary>A won floor as FinishBattle leaves it, on the server and in the cache.</summary>
        static void Climbed(int floors)
        {
            // Setting only the current floor leaves CurrentRewardFloor unchanged, so the chests of
            // the climbed floors stay shut.
            ServerGamer.TowerData.CurrentFloor = LocalCache.Gamer.TowerData.CurrentFloor = floors;
        }

        static Transform Floors()
        {
            return Host.Find("UITowerLevelMenu").GetComponent<UITowerLevelMenu>().gridRoot.transform;
        }

        static Transform Floor(int i)
        {
            return Floors().GetChild(i);
        }

        [Fact]
        public void TowerDifficultyStartsARunOnATowerOfThatDifficulty()
        {
            EnterTown();
            Tap("TowerButton");
            Pump(() => Host.Find("UITowerDifficultMenu/gridRoot/listItem(Clone)") != null, "the difficulties");
            Assert.Equal("简单", Label("UITowerDifficultMenu/gridRoot/listItem(Clone)/objs1"));
            // One reset is left for today, before any run has started.
            Assert.Equal("1", Label("labelResetNum"));
            Tap("enterButton");
            Pump(() => Host.Find("UITowerThemeMenu") != null, "the tower theme");

            GamerTowerData data = ServerGamer.TowerData;
            Assert.Equal(TowerDifficulty.Easy, data.Difficulty);
            Assert.Equal(data.TowerID, LocalCache.Gamer.TowerData.TowerID);
            // A run on the server brings its tower and three rivals into the client cache.
            Assert.Equal(3, LocalCache.Gamer.TowerData.BattleGamerList.Count);

            // Sent directly while a run is active; the server must keep the run's Easy difficulty.
            DataSender.EnterTower((int)TowerDifficulty.Hard);  // a run is on
            Settle();
            Assert.Equal(TowerDifficulty.Easy, ServerGamer.TowerData.Difficulty);
        }

        [Fact]
        public void TowerThemeSpinStopsOnTheRunsTowerAndGoesToItsFloors()
        {
            EnterTown();
            Tap("TowerButton");
            Pump(() => Host.Find("UITowerDifficultMenu/gridRoot/listItem(Clone)") != null, "the difficulties");
            Tap("enterButton");
            // The Go button appears only once the spin has finished, so this is the longer wait.
            Pump(() => Host.Find("btnGo") != null, "the end of the spin", 60);

            GameObject centered = Host.Find("UITowerThemeMenu").GetComponent<UITowerThemeMenu>().centerRoot.centeredObject;
            // The spin must stop on the run's own tower: the centred item's name matches the
            // cached tower data.
            Assert.Equal(LocalCache.Gamer.TowerData.Data.Name, centered.GetComponent<UIRefrence>().objs[1].GetComponent<UILabel>().text);
            Tap("btnGo");
            Pump(() => Label("labelDifficulty") == "简单", "the floors");
            Assert.Equal(LocalCache.Gamer.TowerData.Data.Name, Label("ThemeItem/objs1"));
        }

        [Fact]
        public void TowerFloorsShowTheRivalsAndOfferTheCurrentFloorOnly()
        {
            EnterTown();
            StartTowerRun();
            OpenFloors();

            Assert.Equal("简单", Label("labelDifficulty"));
            // Row i shows floor number i + 1.
            Assert.Equal("1", Floor(0).GetComponent<UIRefrence>().objs[2].GetComponent<UILabel>().text);
            Assert.Equal("3", Floor(2).GetComponent<UIRefrence>().objs[2].GetComponent<UILabel>().text);
            // Only the current floor's fight button is active; the chest of a floor not yet
            // climbed is inactive.
            Assert.True(Floor(0).GetComponent<UIRefrence>().objs[1].collider.enabled);
            Assert.False(Floor(1).GetComponent<UIRefrence>().objs[1].collider.enabled);
            Assert.False(Floor(0).GetComponent<UIRefrence>().objs[0].collider.enabled);
        }

        [Fact]
        public void TowerFloorAndItsBriefNameTheRivalsOwnHeroes()
        {
            EnterTown();
            StartTowerRun();
            OpenFloors();
            BattleGamer rival = ServerGamer.TowerData.BattleGamerList[0];
            // Gets the rival's hero names from that rival's gamer in the world, which is
            // independent of what the UI shows.
            string[] heroes = Game.World.Gamers[rival.GamerID].PvEData.HeroList.Select(h => Game.World.Sources.Get<HeroSource>(h.HeroID).Name).ToArray();
            Assert.Contains(Floor(0).GetComponentInChildren<HeroHeadComponent>().nameInfo.GetComponent<UILabel>().text, heroes);

            UICamera.Tap(Floor(0).GetComponent<UIRefrence>().objs[1]);
            Pump(() => Label("PopTowerBriefMenu/LabelName") != string.Empty, "the floor brief");
            string[] shown = Host.Find("PopTowerBriefMenu").GetComponent<PopTowerBriefMenu>().RivalFormationGrid.GetComponentsInChildren<HeroHeadComponent>()
                .Select(h => h.nameInfo.GetComponent<UILabel>().text).ToArray();
            // The brief lists one head per rival hero, and each name belongs to that rival.
            Assert.Equal(rival.HeroInfoList.Count, shown.Length);
            Assert.All(shown, name => Assert.Contains(name, heroes));
        }

        [Fact]
        public void TowerFightEntersTheCurrentFloorsBattleOnceItsChestBelowIsOpen()
        {
            EnterTown();
            StartTowerRun();
            OpenFloors();
            // Floor 1 is won but CurrentRewardFloor is left behind, so the chest below floor 2 is
            // still shut.
            Climbed(1);
            DataSender.EnterTowerBattle(LocalCache.Gamer.CurrentFormationID);  // floor 1's chest is still shut
            Settle();
            Assert.Null(ServerGamer.CurrentBattleInfo);
            // Back on floor 1, whose fight needs no earlier chest.
            Climbed(0);
            foreach (BattleHeroInfo h in ServerGamer.TowerData.BattleGamerList[0].HeroInfoList)
            {
                h.LineIndex = h.Column;  // the rival's line-up in one column: a wave of several units
                h.Column = 0;
            }

            UICamera.Tap(Floor(0).GetComponent<UIRefrence>().objs[1]);
            Pump(() => Label("PopTowerBriefMenu/LabelName") != string.Empty, "the floor brief");
            Tap("goButton");
            Pump(() => Application.loadedLevel == Scenes.ARENA, "the battle scene");

            BattleInfo battle = ServerGamer.CurrentBattleInfo;
            Assert.Equal(BattleType.Tower, battle.Type);
            BattleGroupInfo rival = battle.GroupList.Single(g => g.Group == 2);
            Assert.Equal(ServerGamer.TowerData.BattleGamerList[0].Name, rival.GamerName);
            Assert.Equal(battle.UniqueID, LocalCache.battleData.battleResult.BattleID);
            // Integer average of the rival heroes' levels: for example, levels 10, 11 and 13 give
            // 34 / 3 = 11.
            Assert.Equal(rival.HeroInfoList.Sum(h => h.Level) / rival.HeroInfoList.Count, LocalCache.battleData.finalBoss.level);  // the floor boss: the rivals' average level
        }

        /// <summary>Fights the current floor (the first) from its brief; back at the floors through the end dialog.</summary>
        static void FightFloor(string dialog, System.Action during = null)
        {
            UICamera.Tap(Floor(0).GetComponent<UIRefrence>().objs[1]);
            Pump(() => Label("PopTowerBriefMenu/LabelName") != string.Empty, "the floor brief");
            Tap("goButton");
            // Runs while the fight is loading or in progress, before the end dialog is awaited.
            if (during != null) during();
            Pump(() => Host.Find(dialog + "(Clone)") != null, "the " + dialog, 60);
            Tap("OKButton");
            // Returns to the village scene with the level menu fully rebuilt, so the caller can
            // index floors again.
            Pump(() => Application.loadedLevel == Scenes.FARM && Host.Find("UITowerLevelMenu") != null && Floors().childCount == 3, "the floors again", 40);
        }

        [Fact]
        public void AWonFloorsChestShowsItsBoxOnceTheFreeShopNoticeAndItsShopAreClosed()
        {
            EnterTown();
            StartTowerRun();
            OpenFloors();
            // A rival with no heroes is won as soon as the fight starts.
            ServerGamer.TowerData.BattleGamerList[0].HeroInfoList.Clear();
            FightFloor("legendWinDialog");
            Settle(60);
            // Taps floor 1's chest, now open because floor 1 was won.
            UICamera.Tap(Floor(0).GetComponent<UIRefrence>().objs[0]);
            Settle(60);
            if (Host.Find("PopShopMasterMenu") != null)
            {
                // The free-shop notice of the return holds the pop-up queue; its tap opens the shop.
                Assert.Null(Host.Find("UIRewardBox"));
                Tap("PopShopMasterMenu/pos");
                Pump(() => Host.Find("PopShopMenu") != null, "the free shop");
                Tap("PopShopMenu/closeButton");
                Settle();
                Assert.Null(Host.Find("PopShopMenu"));
            }
            // The reward box opens only after any shop notice has been handled.
            Pump(() => Host.Find("UIRewardBox") != null, "the chest's reward box");
            Assert.NotNull(Host.Find("UITowerLevelMenu"));
        }

        [Fact]
        public void TowerFightLostEndsInTheLossDialogAndAWonOneInTheWinDialog()
        {
            EnterTown();
            StartTowerRun();
            OpenFloors();
            // Given up once the fight runs: lost.
            FightFloor("finalLoseDialog", () =>
            {
                Pump(() => Fight != null, "the fight");
                Settle();
                // Yielding during the fight loses it.
                Tap("yieldUI");
            });
            // A loss does not move the run up.
            Assert.Equal(0, ServerGamer.TowerData.CurrentFloor);

            // The floor's rival without heroes: won at once, the floor climbed.
            ServerGamer.TowerData.BattleGamerList[0].HeroInfoList.Clear();
            FightFloor("legendWinDialog");
            Assert.Null(Host.Find("winDialog(Clone)"));
            // A win climbs one floor and ends in the legend win dialog; no generic winDialog
            // appears.
            Assert.Equal(1, ServerGamer.TowerData.CurrentFloor);
        }

        [Fact]
        public void AFloorBossWithoutAHeroRowShowsItsBarAndTheWavesClockRuns()
        {
            EnterTown();
            StartTowerRun();
            // Tower 1, its first floor won and its chest opened (in the cache, a copy as a reply brings it): floor 2's boss is
            // the Bandit (mob 2001).
            GamerTowerData data = ServerGamer.TowerData;
            data.TowerID = 1;
            // Floor 1 is won and its chest claimed, so floor 2 is the current floor and can be
            // fought.
            data.CurrentFloor = data.CurrentRewardFloor = 1;
            // The cache gets a serialized copy, so later changes on either side do not affect the
            // other.
            LocalCache.Gamer.TowerData = DrasaNia.Framework.SerializationHelper.Deserialize<GamerTowerData>(DrasaNia.Framework.SerializationHelper.Serialize(data));
            OpenFloors();
            // Floor(1) is the second row, that is, floor 2.
            UICamera.Tap(Floor(1).GetComponent<UIRefrence>().objs[1]);
            Pump(() => Label("PopTowerBriefMenu/LabelName") != string.Empty, "the floor brief");
            Tap("goButton");

            Pump(() => Fight != null, "the fight");
            Settle(2);  // before the first blow (a unit strikes after its CastDuration, a second)
            Assert.Equal("Bandit", Host.Find("bossBar").GetComponentInChildren<HeroHeadComponent>().nameInfo.GetComponent<UILabel>().text);
            // All of the boss's HP is shown in a single bar, 150 wide.
            Assert.Equal(150, Host.Find("bossBar").GetComponent<UIBOSSBar>().heroBar.bossBars[0].width);  // the boss's whole HP in one bar
            // The wave clock has started counting down.
            Pump(() => Label("UIArena/time") == "89", "the wave's time running");
        }

        [Fact]
        public void AHerosHpAndTheFuryLeftOnAFloorAreWhatTheNextFloorStartsWith()
        {
            EnterTown();
            StartTowerRun();
            OpenFloors();
            // Floor 1's rival: one hero with 1 HP left, beaten by the first blow.
            System.Collections.Generic.List<BattleHeroInfo> rival = ServerGamer.TowerData.BattleGamerList[0].HeroInfoList;
            // Keeps only the first rival hero, and gives it 1 HP.
            rival.RemoveRange(1, rival.Count - 1);
            rival[0].HP = 1;
            COTK.Models.HeroUnitModel hurt = null;
            FightFloor("legendWinDialog", () =>
            {
                Pump(() => Fight != null, "the fight");
                hurt = Fight.battleUnits.First(u => u.getGameSide() == model.GameSide.attacker);
                // Halves the HP of the first attacking unit in the middle of the fight; the run
                // should carry this damage over to the next floor.
                hurt.setHP(hurt.getTotalHP() / 2);
                Fight.GetFuryRecorder(model.GameSide.attacker).addFury(5);
            });
            int hp = hurt.getHP();
            // The server stores the hurt hero's HP after the fight, matched through the cached
            // hero's mob ID to the unit's ID.
            Assert.Equal(hp, ServerGamer.TowerData.BattleHeroList.Single(t => LocalCache.Gamer.GetHero(t.HeroID).Hero.Data.MobID == hurt.getID()).HP);
            int fury = ServerGamer.TowerData.Energy;
            // The fury kept includes at least the 5 added during the fight.
            Assert.True(fury >= 5);

            UICamera.Tap(Floor(0).GetComponent<UIRefrence>().objs[0]);
            // Floor 1's chest must be claimed before floor 2 can be fought.
            Pump(() => LocalCache.Gamer.TowerData.CurrentRewardFloor == 1, "floor 1's chest");
            Settle();
            UICamera.Tap(Floor(1).GetComponent<UIRefrence>().objs[1]);
            Pump(() => Label("PopTowerBriefMenu/LabelName") != string.Empty, "floor 2's brief");
            // Floor 2's brief shows the fury carried over.
            Assert.Equal(fury.ToString(), Label("PopTowerBriefMenu/LabelRage"));
            Tap("goButton");
            Pump(() => Fight != null, "floor 2's fight");
            // The hurt unit starts floor 2 with the HP it had left.
            Assert.Equal(hp, Fight.battleUnits.First(u => u.getGameSide() == model.GameSide.attacker && u.getID() == hurt.getID()).getHP());
        }

        [Fact]
        public void TowerChestOfAClearedFloorOpensOnceWithItsRewards()
        {
            EnterTown();
            StartTowerRun();
            // Floor 1 is won with its chest still shut, so the chest on the first row becomes
            // active.
            Climbed(1);
            int money = Money(ServerGamer.ValueList);
            OpenFloors();
            Assert.True(Floor(0).GetComponent<UIRefrence>().objs[0].collider.enabled);
            UICamera.Tap(Floor(0).GetComponent<UIRefrence>().objs[0]);
            Pump(() => LocalCache.Gamer.TowerData.CurrentRewardFloor == 1, "the chest's rewards");

            TowerFloorData floor = LocalCache.Gamer.TowerData.Data.TowerDataList.Find(d => d.Difficulty == TowerDifficulty.Easy);
            // The reward is the Easy tier's first money and token amounts. The token total is
            // expected to equal that amount exactly, so none were held before.
            money += floor.MoneyList[0];
            Assert.Equal(money, Money(ServerGamer.ValueList));
            Assert.Equal(money, Money(LocalCache.Gamer.ValueList));
            Assert.Equal(floor.TokenList[0], Money(ServerGamer.ValueList, GameValueType.TowerToken));
            Assert.Contains(ServerGamer.ItemData.ItemList, i => i.ItemID == 401);

            // A second claim, sent directly, must pay nothing and leave the reward floor at 1.
            DataSender.OpenTowerChest();
            Settle();
            Assert.Equal(money, Money(ServerGamer.ValueList));
            Assert.Equal(1, ServerGamer.TowerData.CurrentRewardFloor);
        }

        [Fact]
        public void TowerResetEndsTheRunWithinTheDailyResets()
        {
            EnterTown();
            StartTowerRun();
            OpenFloors();
            Tap("resetButton");
            // Because the run is unfinished, the reset asks for confirmation first.
            Tap("buttonCenter");  // the run is not finished: confirm
            Pump(() => Host.Find("UITowerDifficultMenu") != null, "the difficulties again");

            // The reset ends the run on both sides and uses up the single daily reset.
            Assert.False(ServerGamer.TowerData.HasInit);
            Assert.False(LocalCache.Gamer.TowerData.HasInit);
            Assert.Equal(1, ServerGamer.TowerData.DailyResetTimes);
            Assert.Equal("0", Label("labelResetNum"));

            Tap("enterButton");
            Pump(() => ServerGamer.TowerData.HasInit, "a new run");
            // With no resets left, a direct request must leave the new run in place.
            DataSender.ResetTower();  // none left
            Settle();
            Assert.True(ServerGamer.TowerData.HasInit);
        }
    }
}
