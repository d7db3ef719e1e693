/*
 * Drives the shop, charge and VIP screens by taps from the village and checks each outcome on both
 * sides: the client's LocalCache.Gamer and the server's ServerGamer. Small helpers read a game
 * value from either side, find a server shop by ID, and count a grid's rows by its child count.
 * Each test enters the village, taps, then pumps until a client-side condition holds before
 * asserting, so server state is compared only after the client has seen the reply. Some tests edit
 * both gamers directly to reach a state, such as a refresh limit or an empty purse, in one step.
 */
using System.Collections.Generic;
using System.Linq;
using COTK;
using COTK.Game;
using CYMEZO.Game;
using CYMEZO.UIData;
using DrasaNia.Framework;
using GameServer;
using model;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Shop, charge and VIP: from the village's shop and gem buttons through the shop and charge screens.</summary>
    [Collection("Engine")]
    public class ShopTests : Play
    {
        /// <summary>
        /// Reads the client's copy of a value; ServerValue below reads the server's, and tests
        /// assert both to show the two sides agree.
        /// </summary>
        private static int Value(GameValueType type)
        {
            return GamerHelper.GetGameValue(LocalCache.Gamer, type);
        }

        private static int ServerValue(GameValueType type)
        {
            return GameValueHelper.Get(ServerGamer.ValueList, type);
        }

        /// <summary>
        /// Returns null when the server lists no shop with that ID, which the black market test
        /// expects while the market is closed.
        /// </summary>
        private static Shop ServerShop(int shopID)
        {
            return ShopService.ShopsOf(ServerGamer).Find(s => s.ShopID == shopID);
        }

        /// <summary>
        /// Counts the grid object's direct children as its rows; a missing grid would throw here,
        /// so callers that may run before the grid exists check Host.Find for null first.
        /// </summary>
        private static int Rows(string grid)
        {
            return Host.Find(grid).transform.childCount;
        }

        /// <summary>The village's shop button, the normal shop's rows filled.</summary>
        private void OpenShop()
        {
            EnterTown();
            Tap("ShopButton");
            // Waits until the grid exists and has at least one row, since the rows fill after the
            // screen opens.
            Pump(() => Host.Find("shopGrid0") != null && Rows("shopGrid0") > 0, "the normal shop's rows");
        }

        [Fact]
        public void ShopListsItsSalesAndTheBlackMarketCountsDownWhileClosed()
        {
            OpenShop();
            // Shop 1 is the normal shop shown in shopGrid0, one row per server sale.
            Assert.Equal(ServerShop(1).SaleList.Count, Rows("shopGrid0"));
            Assert.True(Shown("Treasure Chest"));
            Assert.NotEqual(string.Empty, Label("LabelNormalTime"));

            Tap("tabArena");
            Pump(() => ServerShop(4) != null && Rows("shopGrid3") == ServerShop(4).SaleList.Count, "the arena shop's rows");
            // Switching tabs leaves the normal shop's grid with no rows.
            Assert.Equal(0, Rows("shopGrid0"));

            Tap("tabBlack");
            Pump(() => Label("LabelBlackOpenTime") != string.Empty, "the black market's opening countdown");
            // While closed, the black market has no rows and the server lists no shop 3 at all;
            // only the countdown label is filled.
            Assert.Equal(0, Rows("shopGrid2"));
            Assert.Null(ServerShop(3));
        }

        [Fact]
        public void RefreshCostsTheDailyPriceUntilTheDailyLimit()
        {
            OpenShop();
            Tap("refreshButton");
            // The first refresh of the day costs 10 gems and, after one paid refresh, the next
            // costs 20.
            Assert.Equal("10", Label("LabelCost"));
            Tap("buttonUse");
            Pump(() => LocalCache.Gamer.ShopList.Find(s => s.ShopID == 1).DailyRefreshTimes == 1, "the refreshed shop");
            Assert.Equal(StartGems - 10, Value(GameValueType.RMB));
            Assert.Equal(StartGems - 10, ServerValue(GameValueType.RMB));
            Assert.Equal(1, ServerShop(1).DailyRefreshTimes);
            Tap("refreshButton");
            Assert.Equal("20", Label("LabelCost"));
            Tap("buttonBack");

            // Both copies are set to the daily limit so they agree; the next tap must show the
            // limit message and must not open the PopMainResourceBuy popup.
            ServerShop(1).DailyRefreshTimes = GlobalVar.MaxShopDailyRefreshTimes;
            LocalCache.Gamer.ShopList.Find(s => s.ShopID == 1).DailyRefreshTimes = GlobalVar.MaxShopDailyRefreshTimes;
            Tap("refreshButton");
            Assert.True(Shown(LanguageCache.Get("Exception_ShopRefreshTimeIsMax")));
            Assert.Null(Host.Find("PopMainResourceBuy"));
        }

        [Fact]
        public void BuyingTakesTheCostGivesTheItemsAndSellsOut()
        {
            OpenShop();
            // The first sale of shop 1 is the row shopItem0(Clone); the expected balance later
            // uses StartMoney, so this sale is expected to be priced in money.
            ShopSale sale = ServerShop(1).SaleList[0];
            Tap("shopItem0(Clone)");
            Pump(() => Label("LabelCost") == sale.CostValue.ToString(), "the purchase's price");
            Tap("confirmButton");
            // Sums across entries because the bag may hold the item in more than one entry.
            Pump(() => LocalCache.Gamer.ItemList.Where(i => i.ItemID == sale.ItemID).Sum(i => i.Number) == sale.Number, "the items in the bag");
            Pump(() => LocalCache.Gamer.ShopList.Find(s => s.ShopID == 1).SaleList[0].HasBought, "the sale sold out");

            Assert.Equal(StartMoney - sale.CostValue, Value(sale.CostType));
            Assert.Equal(StartMoney - sale.CostValue, ServerValue(sale.CostType));
            Assert.Equal(sale.Number, ServerGamer.ItemData.ItemList.Where(i => i.ItemID == sale.ItemID).Sum(i => i.Number));
            // A Stack of 0 marks the sale sold out on the server, matching HasBought on the
            // client.
            Assert.Equal(0, sale.Stack);
            Assert.True(Host.Find("shopItem0(Clone)").GetComponent<UIRefrence>().objs[5].activeSelf);
        }

        [Fact]
        public void AHeroItemAddsAHeroForTheShopsToken()
        {
            OpenShop();
            // Both sides get 2000 tower tokens, and the hero item is expected to use them up to
            // exactly zero.
            ServerGamer.ValueList.Change(GameValueType.TowerToken, 2000);
            LocalCache.Gamer.ValueList.Change(GameValueType.TowerToken, 2000);
            int heroes = LocalCache.Gamer.HeroList.Count;
            Tap("tabTower");
            Pump(() => Rows("shopGrid4") > 0, "the tower shop's rows");
            // Row names carry a #n suffix counted from 1, hence the added 1; if item 1103 were
            // absent, FindIndex gives -1 and row becomes 0. Buying it is expected to add hero 103
            // on the server.
            int row = ServerShop(5).SaleList.FindIndex(s => s.ItemID == 1103) + 1;
            Tap("shopItem4(Clone)#" + row);
            Tap("confirmButton");
            Pump(() => LocalCache.Gamer.HeroList.Count == heroes + 1, "the hero added");
            Assert.Equal(0, Value(GameValueType.TowerToken));
            Assert.Equal(heroes + 1, ServerGamer.PvEData.HeroList.Count);
            Assert.Equal(103, ServerGamer.PvEData.HeroList.Last().HeroID);
        }

        [Fact]
        public void ACostTheGamerCannotPayIsRefusedBeforeAndAtTheServer()
        {
            OpenShop();
            ShopSale sale = ServerShop(1).SaleList[0];
            // Only the client's money is emptied first, so the client refuses with the not-enough
            // message and the server's Stack stays 1.
            LocalCache.Gamer.ValueList.Change(GameValueType.Money, -Value(GameValueType.Money));
            Tap("shopItem0(Clone)");
            Tap("confirmButton");
            Assert.True(Shown(TxtConstants.TXT_NOT_ENGOUGH_RESOURCE));
            Settle();
            Assert.Equal(1, sale.Stack);

            // Then only the server is emptied while the client gets StartMoney back, so the
            // request passes the client and the server must refuse: money stays at 0, no item
            // arrives, the stack stays 1.
            ServerGamer.ValueList.Change(GameValueType.Money, -ServerValue(GameValueType.Money));
            LocalCache.Gamer.ValueList.Change(GameValueType.Money, StartMoney);
            Tap("confirmButton");
            Settle();
            Assert.Equal(1, sale.Stack);
            Assert.Equal(0, ServerValue(GameValueType.Money));
            Assert.Empty(ServerGamer.ItemData.ItemList.Where(i => i.ItemID == sale.ItemID));
        }

        [Fact]
        public void ABoughtChestOpensToOneDrawOfItsGroup()
        {
            OpenShop();
            // Item 571 is a chest costing 100 gems; its ItemDropGroupID leads to the drop group
            // whose entries it may yield.
            int row = ServerShop(1).SaleList.FindIndex(s => s.ItemID == 571) + 1;
            ItemDropGroupSource chest = SourceCache<ItemDropGroupSource>.GetSource(SourceCache<ItemSource>.GetSource(571).ItemDropGroupID);
            List<Item> bag = ServerGamer.ItemData.ItemList;
            // Snapshots the server bag's count of every item the group can drop, so gains are
            // measured per item; ToDictionary throws if the group lists an item twice.
            Dictionary<int, int> before = chest.DropList.ToDictionary(d => d.ItemID, d => bag.Where(i => i.ItemID == d.ItemID).Sum(i => i.Number));
            Tap("shopItem0(Clone)#" + row);
            Pump(() => Host.Find("PopShopRewardMenu") != null, "the chest's reveal");
            Assert.Equal(StartGems - 100, ServerValue(GameValueType.RMB));
            Tap("pos");
            Pump(() => Host.Find("PopShopRewardMenu/pos/atlasPrefab0(Clone)") != null, "the drawn item's icon");

            // Exactly one drop entry may have grown, showing a single draw, and its gain must lie
            // within that entry's MinNumber and MaxNumber; no chest may stay in the bag.
            ItemDrop drawn = Assert.Single(chest.DropList.Where(d => bag.Where(i => i.ItemID == d.ItemID).Sum(i => i.Number) > before[d.ItemID]));
            int gained = bag.Where(i => i.ItemID == drawn.ItemID).Sum(i => i.Number) - before[drawn.ItemID];
            Assert.InRange(gained, drawn.MinNumber, drawn.MaxNumber);
            Assert.Empty(bag.Where(i => i.ItemID == 571));
            Tap("pos");
            Pump(() => Host.Find("PopShopRewardMenu") == null, "the reveal closed");
        }

        [Fact]
        public void TheFreeShopNoticeShowsOnTheNextVillageEntryAndOpensTheFreeShop()
        {
            EnterTown();
            // The free shop is first reported after the village loads; reloading the FARM scene is
            // the next village entry, which shows the PopShopMasterMenu notice.
            Pump(() => UIDataManager.getInstance().isFreeShopComing(), "the free shop reported");
            CYMEZO.Scene.SceneManager.getInstence().loadScene(CYMEZO.Scene.SceneType.FARM);
            Pump(() => Host.Find("PopShopMasterMenu") != null, "the free shop notice");
            Tap("pos");
            // The notice opens the free shop, shop 2, whose rows fill shopGrid1.
            Pump(() => Host.Find("shopGrid1") != null && Rows("shopGrid1") == ServerShop(2).SaleList.Count, "the free shop's rows");
        }

        [Fact]
        public void AChargeGoesToThePlatformWhichLeavesItUnpaid()
        {
            EnterTown();
            Tap("BuyGemButton");
            Pump(() => Host.Find("chargeFirstIcon/atlasPrefab0(Clone)") != null, "the first-charge page");
            // With no pending first-charge reward there is no claim button.
            Assert.Null(Host.Find("btnGetReward"));
            Tap("btnGotoCharge");
            // Nine packs are listed; tapping row #2 must put GetPayAmount(3) into
            // VarHolder.UserPayAmount.
            Pump(() => Host.Find("shopGrid2") != null && Rows("shopGrid2") == 9, "the packs");
            Tap("shopItem(Clone)#2");
            Pump(() => VarHolder.UserPayAmount == Calculation.Instance().GetPayAmount(3), "the order sent to the platform");
            Settle();
            // After settling, gems are unchanged on both sides, since the charge is handed to the
            // platform and not paid here, and no connection wait stays open.
            Assert.Equal(StartGems, Value(GameValueType.RMB));
            Assert.Equal(StartGems, ServerValue(GameValueType.RMB));
            Assert.False(WaitingManager.IsConnecting);
        }

        [Fact]
        public void VipPagesStepWithinTheLevels()
        {
            EnterTown();
            Tap("BuyGemButton");
            Pump(() => Host.Find("tabVip") != null, "the charge screen");
            Tap("tabVip");
            // The VIP tab opens on the gamer's own level, VIP0 here, where there is no left arrow.
            Pump(() => Label("LabelVIPName") == "VIP0", "the own VIP page");
            Assert.Null(Host.Find("vipLeftBtn"));
            Assert.Equal(LanguageCache.Get("VIP_0"), Label("LabelVIPDesc"));
            // MaxVIPLevel taps on the right arrow reach the top level, where the right arrow is
            // gone; one left tap steps back one level.
            for (int i = 0; i < GlobalVar.MaxVIPLevel; i++)
            {
                Tap("vipRightBtn");
            }
            Assert.Equal("VIP" + GlobalVar.MaxVIPLevel, Label("LabelVIPName"));
            Assert.Null(Host.Find("vipRightBtn"));
            Tap("vipLeftBtn");
            Assert.Equal("VIP" + (GlobalVar.MaxVIPLevel - 1), Label("LabelVIPName"));
        }

        [Fact]
        public void ThePendingFirstChargeRewardIsClaimedOnce()
        {
            EnterTown();
            // The ChargeRMB reward with CompareValue 0 is used as the first-charge reward; the
            // same Reward object goes into both gamers' lists, and the client also gets a history
            // entry with TotalNumber 1.
            RewardSource source = SourceCache<RewardSource>.GetSourceList().First(r => r.Type == RewardType.ChargeRMB && r.CompareValue == 0);
            Reward reward = new Reward { RewardID = source.RewardID, RewardValueList = source.RewardValueList, RewardItemList = source.RewardItemRewardList.ToItemList() };
            ServerGamer.ActivityData.RewardList.Add(reward);
            LocalCache.Gamer.RewardList.Add(reward);
            LocalCache.Gamer.RewardHistoryList.Add(new RewardHistory { RewardID = reward.RewardID, TotalNumber = 1 });
            int heroes = LocalCache.Gamer.HeroList.Count;

            Tap("BuyGemButton");
            Pump(() => Host.Find("btnGetReward") != null, "the claim button");
            Tap("btnGetReward");
            // Claiming removes that object from both lists, shows UIRewardBox, adds one hero and
            // is expected to add 10000 money on both sides.
            Pump(() => !LocalCache.Gamer.RewardList.Contains(reward) && Host.Find("UIRewardBox") != null, "the reward box");
            Pump(() => LocalCache.Gamer.HeroList.Count == heroes + 1, "the reward's hero");
            Assert.Equal(StartMoney + 10000, Value(GameValueType.Money));
            Assert.Equal(StartMoney + 10000, ServerValue(GameValueType.Money));
            Assert.DoesNotContain(reward, ServerGamer.ActivityData.RewardList);
        }
    }
}
