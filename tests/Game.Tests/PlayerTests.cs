using System;
using System.Linq;
using COTK.Controllers;
using CYMEZO.Game;
using GameServer;
using model;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Village resources and player screens (issue 10): energy timing and purchase, money purchase,
    /// hero slots, the level-up, unlock and VIP pop-ups, the profile, rename, settings and log out,
    /// from the village's buttons to the server stand-in and back to the screen.
    /// </summary>
    [Collection("Engine")]
    public class PlayerTests : Play
    {
        /// <summary>Changes the gamer on the server, then lets the client fetch it again (RefreshGamerInfo).</summary>
        private static void OnServer(Action<Gamer> change)
        {
            lock (Game.World)
            {
                change(ServerGamer);
            }
            LocalGamer before = LocalCache.Gamer;
            DataSender.RefreshGamerInfo();
            Pump(() => LocalCache.Gamer != before, "the gamer's data again");
            Settle(5);
        }

        private static int ServerGems
        {
            get { lock (Game.World) return PlayerService.Gems(ServerGamer); }
        }

        [Fact]
        public void EnergyBarShowsTodaysPurchasesAndWhenEnergyComesBack()
        {
            EnterTown();
            lock (Game.World)
            {
                ServerGamer.PvEData.Energy = 10;
                ServerGamer.PvEData.NextEnergyRestoreTime = DateTime.Now.AddSeconds(-1);
            }
            DataSender.Tick();
            Pump(() => Label("labelPhysicalPower") == "11/61", "one point of energy back");

            Tap("PhySliderButton");
            Pump(() => Host.Find("PopMainPhyMenu") != null, "the energy timing");
            DateTime next = LocalCache.Gamer.NextEnergyRestoreTime;
            Assert.True(next > DateTime.Now);
            Assert.Equal("0/2", Label("PopMainPhyMenu/LabelBuyTimes"));
            Assert.Equal(next.ToShortTimeString(), Label("PopMainPhyMenu/LabelNext"));
            Assert.Equal(next.AddSeconds(50 * GlobalVar.EnergyRestoreDuration).ToShortTimeString(), Label("PopMainPhyMenu/LabelFull"));
        }

        [Fact]
        public void BuyingEnergyPaysGemsAndFillsTheBar()
        {
            EnterTown();
            Tap("EnergyPlusButton");
            Pump(() => Host.Find("PopMainBuyEnergy") != null, "the energy purchase");
            Assert.Equal("50", Label("PopMainBuyEnergy/LabelCost"));
            Tap("PopMainBuyEnergy/buttonUse");
            Pump(() => Label("labelGem") == (StartGems - 50).ToString(), "the gems paid");

            Pump(() => Label("labelPhysicalPower") == "[00ff00]121[-]/61", "the energy bought");
            Assert.Equal(StartGems - 50, ServerGems);
            Assert.Equal(1, LocalCache.Gamer.DailyBuyEnergyTimes);
        }

        [Fact]
        public void EnergyIsNotBoughtWithoutGemsAndTodaysLastPurchaseOffersVip()
        {
            EnterTown();
            OnServer(g => g.ValueList.Change(GameValueType.RMB, 49 - StartGems));
            Tap("EnergyPlusButton");
            Pump(() => Host.Find("PopMainBuyEnergy") != null, "the energy purchase");
            Tap("PopMainBuyEnergy/buttonUse");
            Settle();
            Assert.True(Shown(LanguageCache.Get("RMB") + TxtConstants.TXT_NOT_ENGOUGH_RESOURCE));
            Assert.Equal(61, LocalCache.Gamer.Energy);

            OnServer(g => { g.ValueList.Change(GameValueType.RMB, 1000); g.PvEData.DailyBuyEnergyTimes = 2; });
            Tap("EnergyPlusButton");
            Pump(() => Host.Find("PopMainBuyEnergy") != null, "the energy purchase");
            Assert.Equal("0", Label("PopMainBuyEnergy/LabelTodayNum"));
            Assert.Null(Host.Find("PopMainBuyEnergy/buttonUse"));
            Assert.NotNull(Host.Find("PopMainBuyEnergy/buttonVip"));
            lock (Game.World) Assert.Equal(61, ServerGamer.PvEData.Energy);
        }

        [Fact]
        public void BuyingMoneyOnceThenInAChainUsesTodaysPurchases()
        {
            EnterTown();
            Tap("BuyMoneyButton");
            Pump(() => Host.Find("PopMainBuyMoney") != null, "the money purchase");
            Assert.Equal("10", Label("PopMainBuyMoney/LabelCost"));
            Tap("PopMainBuyMoney/buttonUse");
            Pump(() => Label("labelSilver") == (StartMoney + 10500).ToString(), "the money bought");
            Assert.Equal((StartGems - 10).ToString(), Label("labelGem"));
            Assert.Equal("9", Label("PopMainBuyMoney/LabelTodayNum"));

            Tap("PopMainBuyMoney/buttonChain");
            Pump(() => Label("labelSilver") == (StartMoney + 10 * 10500).ToString(), "the chain bought");
            Assert.Equal((StartGems - 325).ToString(), Label("labelGem"));
            Assert.Equal(StartGems - 325, ServerGems);
            Assert.Equal("0", Label("PopMainBuyMoney/LabelTodayNum"));
            Assert.True(Shown(TxtConstants.TXT_GET + LanguageCache.Get("Money") + " [f1e405]+10500[-]"));
        }

        [Fact]
        public void AChainTheGemsDoNotCoverBuysNothing()
        {
            EnterTown();
            OnServer(g => g.ValueList.Change(GameValueType.RMB, 100 - StartGems));
            Tap("BuyMoneyButton");
            Pump(() => Host.Find("PopMainBuyMoney") != null, "the money purchase");
            Tap("PopMainBuyMoney/buttonChain");
            Settle();

            Assert.True(Shown(LanguageCache.Get("RMB") + TxtConstants.TXT_NOT_ENGOUGH_RESOURCE));
            lock (Game.World) Assert.Equal(StartMoney, GameValueHelper.Get(ServerGamer.ValueList, GameValueType.Money));
            Assert.Equal(0, LocalCache.Gamer.DailyBuyMoneyTimes);
        }
    }
}
