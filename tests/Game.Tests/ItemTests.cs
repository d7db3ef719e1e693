/*
 * Drives the game's inventory, item popup, merge, fusion and equip screens against an in-process
 * server and checks the results on both sides. The server gamer is changed under a lock on
 * Game.World, and the client is then told about it. Assertions read the server bag through
 * ServerCount and the client through LocalCache and the visible list rows. Most tests follow the
 * same sequence: enter the town, seed the bag with Give, open a screen, tap through it, and wait
 * on a condition before asserting.
 */
using System.Collections.Generic;
using System.Linq;
using COTK;
using COTK.Controllers;
using CYMEZO.Game;
using GameServer;
using model.hero;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Equipment and items: the inventory with its tabs and class filter, the item popup's
    /// sell and use, merging equipment, equipping a hero (EquipItem), and the server's
    /// rules behind them. A new gamer holds 5 Gold Tokens (451) and 5 Energy Tokens (452).
    /// </summary>
    [Collection("Engine")]
    public class ItemTests : Play
    {
        /// <summary>
        /// Item IDs the tests rely on. The class summary names 452 (the Energy Token), so it is
        /// written out directly in the assertions.
        /// </summary>
        private const int GoldToken = 451, Reagent = 401, EquipFragment = 411, Weapon = 301, Helmet = 302;

        /// <summary>Puts items in the server gamer's bag and tells the client as the server would (DepositGain).</summary>
        private static void Give(int itemID, int number)
        {
            // Receives the stacks that ItemService.Give reports as changed, so the same stacks can
            // be turned into the client's deposit message.
            List<Item> changed;
            // The world is shared with the server side, so the bag is changed only while holding
            // the world lock.
            lock (Game.World)
            {
                changed = ItemService.Give(Game.World, ServerGamer, Game.World.Sources.Get<ItemSource>(itemID), number);
            }
            // Runs after the lock is released. The client cache and inventory rows update only
            // when this deposit is dispatched; without it, only the server would hold the items.
            GamerDispatcher.DepositChange(ItemService.Deposit(GameLogType.DepositGain, 0, 0, GameValueType.NULL, 0, changed));
        }

        /// <summary>
        /// Counts the item in the server gamer's bag under the world lock. This is independent of
        /// what the client shows.
        /// </summary>
        private static int ServerCount(int itemID)
        {
            lock (Game.World)
            {
                return ItemService.Count(ServerGamer, itemID);
            }
        }

        /// <summary>
        /// The client's cached money. It can lag behind the server until a reply arrives, which is
        /// why tests wait on it with Pump.
        /// </summary>
        private static int Money()
        {
            return LocalCache.Gamer.GetGameValue(GameValueType.Money);
        }

        /// <summary>
        /// Only rows that are active and hold an item count. Inactive or empty rows left under the
        /// grid would otherwise show up in the ID lists.
        /// </summary>
        private static EquipItemComponent[] Rows()
        {
            return Host.Find("equipList/grid").GetComponentsInChildren<EquipItemComponent>()
                .Where(c => c.gameObject.activeInHierarchy && c.getEquipItem() != null).ToArray();
        }

        /// <summary>
        /// Item IDs in displayed order, so assertions check both which items appear and their sort
        /// order.
        /// </summary>
        private static int[] RowIDs()
        {
            return Rows().Select(c => c.getEquipItem().ItemID).ToArray();
        }

        private static void OpenInventory()
        {
            Tap("ItemButton");
            // Waits until the first grid row exists; an empty inventory would never satisfy this.
            Pump(() => Host.Find("equipList/grid/0") != null, "the inventory rows");
        }

        private static void TapRow(int itemID)
        {
            // Throws if no visible row holds the item, so the caller must open a tab that lists
            // it.
            UICamera.Tap(Rows().First(c => c.getEquipItem().ItemID == itemID).gameObject);
            // The popup counts as open once its name label has text. Settle(5) then lets its
            // buttons become ready before they are tapped.
            Pump(() => Label("labelEquipName") != string.Empty, "the item popup");
            Settle(5);
        }

        [Fact]
        public void InventoryListsTheBagByTab()
        {
            EnterTown();
            Give(Weapon, 1);
            OpenInventory();
            // The full bag in list order: the given weapon first, then the two starting token
            // stacks, with 452 before the Gold Token.
            Assert.Equal(new[] { Weapon, 452, GoldToken }, RowIDs());
            // Stack quantities are shown as "x" followed by the count; the starting 5 Gold Tokens
            // give "x5".
            Assert.Equal("x5", Rows().First(c => c.getEquipItem().ItemID == GoldToken).quantityInfo.GetComponent<UILabel>().text);

            Tap("tabMenu1");
            Assert.Equal(new[] { Weapon }, RowIDs());
            Tap("tabMenu4");
            // This tab lists the tokens in the opposite order from the full list: Gold Token
            // first, then 452.
            Assert.Equal(new[] { GoldToken, 452 }, RowIDs());
        }

        [Fact]
        public void GalleryListsEquipmentAndTheClassPickerFiltersIt()
        {
            EnterTown();
            OpenInventory();
            Tap("tabMenu5");
            // The gallery lists all six equipment IDs 301–306 even though none is owned, so it
            // reads from the catalogue rather than the bag.
            Assert.Equal(new[] { 301, 302, 303, 304, 305, 306 }, RowIDs());

            Tap("buttonClass");
            Pump(() => Host.Find("class2") != null, "the class picker");
            Tap("class2");
            Settle(5);
            Assert.Equal(new[] { Helmet }, RowIDs());
            // Picking a class also closes the picker, so the class2 button is gone.
            Assert.Null(Host.Find("class2"));
        }

        [Fact]
        public void GalleryKeepsItsClassFilterWhenTheBagChanges()
        {
            EnterTown();
            OpenInventory();
            Tap("tabMenu5");
            Tap("buttonClass");
            Pump(() => Host.Find("class2") != null, "the class picker");
            Tap("class2");
            Settle(5);
            Assert.Equal(new[] { Helmet }, RowIDs());

            // A bag change triggers a deposit refresh. The gallery must keep both its class filter
            // and its selected tab through it.
            Give(Reagent, 1);
            Settle(5);
            Assert.Equal(new[] { Helmet }, RowIDs());
            Assert.Equal("biaoqian1", Host.Find("tabButton2").GetComponent<UISprite>().spriteName);
        }

        [Fact]
        public void EquipmentGalleryFiltersByClassAndOpensTheMergePopup()
        {
            EnterTown();
            // The gallery has no opener in the village (HeroDexListManager.OnEquipGalleryClick has no caller).
            MainUIManager.getInstence().pushWindows("prefabs/menuControl/equipGalleryListMenuControl", null);
            Pump(() => Host.Find("equipList/grid/0") != null && Host.Find("buttonClass") != null, "the gallery");
            Assert.Equal(new[] { 301, 302, 303, 304, 305, 306 }, RowIDs());

            Tap("buttonClass");
            Pump(() => Host.Find("class1") != null, "the class picker");
            Tap("class1");
            // Waits rather than asserting right away, because the filtered list appears only after
            // the picker is handled.
            Pump(() => RowIDs().SequenceEqual(new[] { Weapon }), "the weapons");

            UICamera.Tap(Rows()[0].gameObject);
            Pump(() => Label("labelMergeCost") == "500", "the merge popup for the weapon");
            // The weapon's merge popup shows 0 owned, because this test gives no weapon.
            Assert.Equal("0", Label("labelEquipNum"));
        }

        [Fact]
        public void SellingPaysThePriceAndTakesTheItems()
        {
            EnterTown();
            // Three reagents. Two are sold below, leaving one.
            Give(Reagent, 3);
            OpenInventory();
            TapRow(Reagent);
            Tap("buttonSell");
            Tap("buttonPlus");
            Tap("buttonPlus");
            // Each plus adds one to the amount to sell, starting from zero: 2 of the 3 owned. The
            // shown price of 20 means 10 per reagent.
            Assert.Equal("2/3", Label("labelSellNum"));
            Assert.Equal("20", Label("labelNowSellCost"));
            Tap("buttonConfirmSell");
            // The client's money changes only when the server replies, so the test waits for it.
            Pump(() => Money() == StartMoney + 20, "the money from the sale");

            Settle(5);
            Assert.Equal("x1", Rows().First(c => c.getEquipItem().ItemID == Reagent).quantityInfo.GetComponent<UILabel>().text);
            Assert.Equal(1, ServerCount(Reagent));
            lock (Game.World)
            {
                // The server money is read under the world lock and must match the client:
                // StartMoney + 20.
                Assert.Equal(StartMoney + 20, GameValueHelper.Get(ServerGamer.ValueList, GameValueType.Money));
            }
        }

        [Fact]
        public void UsingGoldTokensPaysTheirValueAndEmptiesTheStack()
        {
            EnterTown();
            OpenInventory();
            Tap("tabMenu4");
            TapRow(GoldToken);
            Tap("btnUse");
            // Max selects the whole stack, 5 of 5.
            Tap("buttonMax");
            Assert.Equal("5/5", Label("labelUseNum"));
            Tap("buttonConfirmUse");
            // Five tokens pay 5000, so each Gold Token is worth 1000.
            Pump(() => Money() == StartMoney + 5000, "the money from the tokens");

            Settle(5);
            // The emptied stack is removed from the list, leaving only the 452 stack.
            Assert.Equal(new[] { 452 }, RowIDs());
            Assert.Equal(0, ServerCount(GoldToken));
            // This is StartMoney + 5000 displayed, which holds when StartMoney is 100000.
            Assert.Equal("105000", Label("labelSilver"));
        }

        [Fact]
        public void MergingAFragmentForgesItsEquipment()
        {
            EnterTown();
            // Six fragments and two reagents. The merge below leaves one fragment and no reagents,
            // so the weapon recipe takes 5 fragments, 2 reagents and 500 money.
            Give(Reagent, 2);
            Give(EquipFragment, 6);
            OpenInventory();
            TapRow(EquipFragment);
            Tap("btnMerge");
            Pump(() => Label("labelMergeCost") == "500", "the merge popup for the weapon");
            Tap("buttonConfirm");
            Pump(() => LocalCache.Gamer.ItemList.Any(i => i.ItemID == Weapon), "the forged weapon");

            Assert.Equal(StartMoney - 500, Money());
            Assert.Equal(1, ServerCount(EquipFragment));
            Assert.Equal(0, ServerCount(Reagent));
            Assert.Equal(1, ServerCount(Weapon));
            // The client must drop the emptied reagent stack and keep the fragment stack holding
            // one.
            Assert.Equal(new[] { EquipFragment }, LocalCache.Gamer.ItemList.Where(i => i.ItemID == EquipFragment || i.ItemID == Reagent).Select(i => i.ItemID));
        }

        [Fact]
        public void MergeWithoutEnoughReagentsSendsNothing()
        {
            EnterTown();
            // Five fragments cover the fragment part of the recipe, but there are no reagents, so
            // the merge is refused.
            Give(EquipFragment, 5);
            OpenInventory();
            TapRow(EquipFragment);
            Tap("btnMerge");
            Pump(() => Label("labelMergeCost") == "500", "the merge popup for the weapon");
            Tap("buttonConfirm");
            // Nothing should change, so no condition can be waited on; Settle just gives any reply
            // time to arrive.
            Settle();

            Assert.Equal(5, ServerCount(EquipFragment));
            Assert.Equal(0, ServerCount(Weapon));
            Assert.Equal(StartMoney, Money());
        }

        [Fact]
        public void FusingARecipeTakesItsMaterialsAndCostForItsItem()
        {
            EnterTown();
            Give(Reagent, 2);
            // Exactly the weapon recipe's materials, so the fusion below must use up both stacks
            // completely.
            Give(EquipFragment, 5);
            Tap("ItemFusionButton");
            Pump(() => Host.Find("PopItemFusionMenu/grid/0") != null, "the recipe list");
            Tap("PopItemFusionMenu/grid/0");
            Pump(() => Label("labelCosts") == "500", "the weapon recipe's slots");
            Tap("buttonFusionGO");
            // The fusion needs a second confirmation, on its left button, before the request is
            // sent.
            Tap("buttonLeft");
            Pump(() => LocalCache.Gamer.ItemList.Any(i => i.ItemID == Weapon), "the fused weapon");

            Assert.Equal(StartMoney - 500, Money());
            Assert.Equal(0, ServerCount(Reagent) + ServerCount(EquipFragment));
            Assert.Equal(1, ServerCount(Weapon));
            Assert.DoesNotContain(LocalCache.Gamer.ItemList, i => i.ItemID == Reagent || i.ItemID == EquipFragment);
        }

        [Fact]
        public void EquippingPutsTheItemInTheHerosSlotOnce()
        {
            EnterTown();
            Give(Weapon, 2);
            // Picks the first hero whose data lists rank equipment, so that it has slots to fill.
            HeroContainer hero = LocalCache.Gamer.HeroList.First(h => h.Hero.Data.RankEquipList.Count > 0);
            DataSender.EquipItem(hero, LocalCache.Gamer.ItemList.First(i => i.ItemID == Weapon));
            Pump(() => hero.Hero.EquipList.Count == 1, "the equipped weapon");
            Settle(5);
            // Two weapons were given and one is now worn, so the client stacks for the weapon add
            // up to 1.
            Assert.Equal(1, LocalCache.Gamer.ItemList.Where(i => i.ItemID == Weapon).Sum(i => i.Number));
            Assert.Equal(1, ServerCount(Weapon));

            // The weapon slot is taken now, and no helmet is owned: both are refused.
            DataSender.EquipItem(hero, LocalCache.Gamer.ItemList.First(i => i.ItemID == Weapon));
            // A new Item built only from the ID stands for a helmet the gamer does not own.
            DataSender.EquipItem(hero, new Item(Helmet));
            // At least one refusal shows a message box. Settle then lets the other refusal reply
            // arrive before the checks.
            Pump(() => Object.FindObjectOfType<UIGeneralMsgBox>() != null, "the refusal");
            Settle();
            Assert.Single(hero.Hero.EquipList);
            Assert.Equal(1, ServerCount(Weapon));
            lock (Game.World)
            {
                Assert.Single(ServerGamer.PvEData.HeroList.First(h => h.UniqueID == hero.Hero.UniqueID).EquipList);
            }
        }

        [Fact]
        public void CapacityCouponsAddHeroSlotsUpToTheVipLimit()
        {
            EnterTown();
            Give(ItemService.CapacityCouponID, 5);
            Item coupons = LocalCache.Gamer.ItemList.First(i => i.ItemID == ItemService.CapacityCouponID);
            // Each coupon adds 5 slots to the 30: five coupons would give 55, which is over the
            // VIP 0 cap of 50.
            DataSender.UseItem(coupons, 5);   // 30 + 25 slots is past the 50 of VIP 0
            Pump(() => Object.FindObjectOfType<UIGeneralMsgBox>() != null, "the refusal");
            Assert.Equal(5, ServerCount(ItemService.CapacityCouponID));

            DataSender.UseItem(coupons, 4);
            // Four coupons give 30 + 20 = 50, exactly the cap, so the request is accepted.
            Pump(() => LocalCache.Gamer.MaxHeroSlotNumber == 50, "the new hero slots");
            Settle(5);
            Assert.Equal(1, LocalCache.Gamer.ItemList.First(i => i.ItemID == ItemService.CapacityCouponID).Number);
            Assert.Equal(1, ServerCount(ItemService.CapacityCouponID));
        }

        [Fact]
        public void ForgingAHeroItemNeedsARoomyHeroBag()
        {
            EnterTown();
            // Thirty of item 421, which the forge of item 1101 uses up completely below.
            Give(421, 30);
            int heroes = LocalCache.Gamer.HeroList.Count;
            lock (Game.World)
            {
                // Sets the hero slots equal to the hero count, so the server sees the hero bag as
                // full.
                ServerGamer.PvEData.MaxHeroSlotNumber = heroes;
            }
            DataSender.ForgeItem(new Item(1101));
            Pump(() => Object.FindObjectOfType<UIGeneralMsgBox>() != null, "the full hero bag");
            // The refused forge keeps all 30 materials.
            Assert.Equal(30, ServerCount(421));

            lock (Game.World)
            {
                // One free slot is enough for the forged hero.
                ServerGamer.PvEData.MaxHeroSlotNumber = heroes + 1;
            }
            DataSender.ForgeItem(new Item(1101));
            Pump(() => LocalCache.Gamer.HeroList.Count == heroes + 1, "the forged hero");
            // The forged item 1101 adds hero 101 at the end of the list and costs 1000 money.
            Assert.Equal(101, LocalCache.Gamer.HeroList.Last().Hero.HeroID);
            Assert.Equal(0, ServerCount(421));
            Assert.Equal(StartMoney - 1000, Money());
        }

        [Fact]
        public void ServerRefusesWhatTheBagOrPurseCannotCover()
        {
            EnterTown();
            Give(Reagent, 2);
            Give(EquipFragment, 5);
            Item token = LocalCache.Gamer.ItemList.First(i => i.ItemID == GoldToken);
            Item reagent = LocalCache.Gamer.ItemList.First(i => i.ItemID == Reagent);
            lock (Game.World)
            {
                // Change is given the difference, bringing the server money to 499. The client is
                // never told, so its Money() stays at StartMoney.
                ServerGamer.ValueList.Change(GameValueType.Money, 499 - StartMoney);
            }

            DataSender.SellItem(token, 1);        // a token has no price
            DataSender.SellItem(reagent, 3);      // more than owned
            DataSender.UseItem(reagent, 1);       // a reagent pays nothing out
            DataSender.ForgeItem(new Item(Weapon)); // 499 money for a 500 forge
            // Four requests are sent back to back. The long settle lets every refusal return
            // before the checks.
            Settle(60);

            Assert.Equal(5, ServerCount(GoldToken));
            Assert.Equal(2, ServerCount(Reagent));
            Assert.Equal(5, ServerCount(EquipFragment));
            Assert.Equal(0, ServerCount(Weapon));
            // The client money stays at StartMoney, showing that no successful reply arrived.
            Assert.Equal(StartMoney, Money());
        }
    }
}
