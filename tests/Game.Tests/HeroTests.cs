/*
 * UI-level tests of the hero screens, run against a live client and its server-side gamer through
 * the Play base class. Each test enters the town and prepares both sides with Give or GiveItems,
 * editing server state only while holding the Game.World lock. It then taps named UI objects and
 * uses Pump to wait for a stated condition. Results are checked on screen labels, in
 * LocalCache.Gamer and in ServerGamer. Requests are also sent straight through DataSender.
 * AssertRefused takes a snapshot of the server's heroes and money, then uses Sync to wait for the
 * reply and compares afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYMEZO.Game;
using model.hero;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The hero screens from the village, and the hero rules the server stand-in applies.
    /// </summary>
    [Collection("Engine")]
    public class HeroTests : Play
    {
        /// <summary>The gamer gets a hero on the server and in the client's cache, as a HeroAdd gives it (skills at Level 0, Lv.1).</summary>
        private static HeroContainer Give(int heroID, int level = 1)
        {
            Hero hero = new Hero { UniqueID = Guid.NewGuid(), HeroID = heroID, Level = level, Rank = 1 };
            // Each skill of the hero's mob is copied with only its SkillID, at Level 0.
            hero.SkillList = hero.Mob.SkillList.Select(s => new MobSkill { SkillID = s.SkillID, Level = 0 }).ToList();
            // The server's hero list is changed only while holding the lock on Game.World, the
            // same lock every server-side edit in these tests takes.
            lock (Game.World)
            {
                ServerGamer.PvEData.HeroList.Add(DrasaNia.Framework.SerializationHelper.DeepClone(hero));
            }
            LocalCache.Gamer.AddHero(hero);
            // The container the cache now holds is returned, not the Hero. Row and the tests
            // compare these containers by reference.
            return LocalCache.Gamer.GetHero(hero.UniqueID);
        }

        private static HeroContainer Owned(int heroID)
        {
            // First throws when the gamer has no hero with this HeroID, and with duplicates it
            // returns the earliest in cache order.
            return LocalCache.Gamer.HeroList.First(h => h.Hero.HeroID == heroID);
        }

        /// <summary>The active list row that shows this hero, or null.</summary>
        private static GameObject Row(HeroContainer hero)
        {
            // Every root is searched, but only rows active in the hierarchy count, so a row left
            // on a hidden panel does not count as showing the hero.
            HeroHeadComponent row = Host.AllRoots.SelectMany(r => r.GetComponentsInChildren<HeroHeadComponent>())
                .FirstOrDefault(c => c.gameObject.activeInHierarchy && c.getHero() == hero);
            return row == null ? null : row.gameObject;
        }

        private static void TapRow(HeroContainer hero)
        {
            // Row returns null when the hero isn't listed, so callers wait for the row with Pump
            // first. Host.Frame then lets the tap take effect.
            UICamera.Tap(Row(hero));
            Host.Frame();
        }

        /// <summary>The hero's detail, opened from the village's hero list.</summary>
        private static void Detail(HeroContainer hero)
        {
            Tap("HeroButton");
            Pump(() => Row(hero) != null, "the hero list");
            TapRow(hero);
            // The detail counts as open once its name label is not empty.
            Pump(() => Label("heroDetail(Clone)/nameLab") != string.Empty, "the hero detail");
        }

        /// <summary>The gamer gets a stack of items on the server and in the client's cache.</summary>
        private static void GiveItems(int itemID, int number)
        {
            // The slot key is 100 plus the item ID, so item 421 gets 521 and item 302 gets 402.
            // Two gifts of the same item end up with the same key.
            Item item = new Item(itemID, number) { SlotKey = 100 + itemID };
            lock (Game.World)
            {
                ServerGamer.ItemData.ItemList.Add(DrasaNia.Framework.SerializationHelper.DeepClone(item));
            }
            LocalCache.Gamer.ItemList.Add(item);
        }

        /// <summary>Waits until the server has answered every request sent so far (its replies keep their order).</summary>
        private static void Sync()
        {
            // Clearing the cached list first means the wait below can only end on the fresh reply
            // to this query.
            LocalCache.Gamer.HeroWikiList = null;
            COTK.Controllers.DataSender.QueryHeroWikiList();
            Pump(() => LocalCache.Gamer.HeroWikiList != null, "the server's answers");
        }

        /// <summary>A refused request: the client's box shows (out of step unless another text is given), and the gamer's heroes and money on the server are as they were.</summary>
        private static void AssertRefused(Action send, string box = null)
        {
            // A fingerprint of the server's heroes in list order, as HeroID:Level:PowerLevel:Rank
            // joined by commas. Any change to those fields, or a reorder, makes the later
            // comparison fail.
            string before = string.Join(",", ServerGamer.PvEData.HeroList.Select(h => h.HeroID + ":" + h.Level + ":" + h.PowerLevel + ":" + h.Rank));
            int money = GameValueHelper.Get(ServerGamer.ValueList, GameValueType.Money);
            send();
            Sync();
            // With no box text given, the expected text is TXT_DATAUNSYNC.
            Assert.True(Shown(box ?? model.TxtConstants.TXT_DATAUNSYNC));
            Assert.Equal(before, string.Join(",", ServerGamer.PvEData.HeroList.Select(h => h.HeroID + ":" + h.Level + ":" + h.PowerLevel + ":" + h.Rank)));
            Assert.Equal(money, GameValueHelper.Get(ServerGamer.ValueList, GameValueType.Money));
        }

        private static void SetServerMoney(int money)
        {
            lock (Game.World)
            {
                // Change takes a difference, so the target is reached by adding target minus
                // current. For example, 1000 held and 499 wanted gives -501.
                ServerGamer.ValueList.Change(GameValueType.Money, money - GameValueHelper.Get(ServerGamer.ValueList, GameValueType.Money));
            }
        }

        private static int Money()
        {
            // Reads the client's cached money, unlike SetServerMoney, which edits the server's.
            return GameValueHelper.Get(LocalCache.Gamer.ValueList, GameValueType.Money);
        }

        [Fact]
        public void HeroButtonListsTheGamersHeroes()
        {
            EnterTown();
            Tap("HeroButton");
            Pump(() => Label("LabelNum") != string.Empty, "the hero list");

            // The gamer starts with three heroes, and the label shows the count over
            // MaxHeroSlotNumber.
            Assert.Equal("3/" + LocalCache.Gamer.MaxHeroSlotNumber, Label("LabelNum"));
            // Rows grid/0 to grid/2 must show the names in cache order.
            Assert.Equal(LocalCache.Gamer.HeroList.Select(h => h.Hero.Data.Name), new[] { "0", "1", "2" }.Select(row => Label("grid/" + row + "/nameInfo")));
        }

        [Fact]
        public void HeroRowOpensItsDetailAndBackReturnsToTheList()
        {
            EnterTown();
            Tap("HeroButton");
            // Waiting for the third row means HeroList[2] has a row to tap.
            Pump(() => Host.Find("grid/2") != null, "the hero rows");
            HeroContainer hero = LocalCache.Gamer.HeroList[2];

            Tap("grid/2");
            Pump(() => Label("heroDetail(Clone)/nameLab") != string.Empty, "the hero detail");
            Assert.Equal(hero.Hero.Data.Name, Label("heroDetail(Clone)/nameLab"));
            Assert.Equal(hero.Hero.Level.ToString(), Label("heroDetail(Clone)/level"));
            // Star objects are numbered from 0, so a 3-star hero must have starObjs2.
            Assert.NotNull(Host.Find("heroDetail(Clone)/starObjs" + (hero.Hero.Data.StarLevel - 1)));

            Tap("heroInfoControl(Clone)/btnBack");
            Pump(() => Label("LabelNum") != string.Empty, "the hero list again");
            // Back must destroy the detail, not merely leave it behind the list.
            Assert.Null(Host.Find("heroDetail(Clone)"));
            Assert.Equal(hero.Hero.Data.Name, Label("grid/2/nameInfo"));
        }
    
        [Fact]
        public void DetailsFeedButtonAutoSelectsMaterialsAndTheHeroGainsTheirExperience()
        {
            EnterTown();
            HeroContainer hero = Owned(101);
            List<HeroContainer> materials = new List<HeroContainer> { Give(104), Give(103) };  // the starters are in the formation
            int money = Money();
            Detail(hero);
            Assert.Equal("1", Label("heroDetail(Clone)/level"));
            Tap("heroInfoControl(Clone)/btnFeed");
            Pump(() => Host.Find("UIHeroMergePanel/btnSelect") != null, "the feed screen");

            Tap("UIHeroMergePanel/btnSelect");
            Tap("UIHeroMergePanel/btnConfirm");
            // Three heroes left means the two materials are gone and only the three starters
            // remain.
            Pump(() => LocalCache.Gamer.HeroList.Count == 3, "the two low-star heroes fed");
            Assert.DoesNotContain(LocalCache.Gamer.HeroList, materials.Contains);

            Assert.Equal(200, Owned(101).Hero.Exp);
            Assert.Equal(2, Owned(101).Hero.Level);
            Assert.Equal(money - 200, Money());
            Assert.Equal(3, ServerGamer.PvEData.HeroList.Count);
            // The level label reads current level over cap, and it only reaches 2/60 once the
            // level-up animation ends.
            Pump(() => Label("UIHeroMergePanel/labelHeroLv") == "2/60", "the level-up animation to end at level 2");
            Tap("UIHeroMergePanel/btnBack");
            Pump(() => Host.Find("UIHeroMergePanel") == null && Label("heroDetail(Clone)/level") == "2", "the detail again, at level 2");
        }
    
        [Fact]
        public void DetailsEvolveButtonTurnsAHeroAtItsCapIntoItsEvolutionUsingTheMaterialHero()
        {
            EnterTown();
            HeroContainer hero = Give(101, 60);
            Give(202);
            int money = Money();
            // The cost is computed before the evolution, while hero 202 still exists to supply the
            // material's source data.
            int cost = Calculation.Instance().GetHeroEvolveCost(hero.Hero, new List<HeroSource> { Owned(202).Hero.Data });
            Detail(hero);
            Tap("heroInfoControl(Clone)/btnEvolve");
            Pump(() => Host.Find("UIHeroEvoPanel/btnConfirm") != null, "the evolve screen");

            Tap("UIHeroEvoPanel/btnConfirm");
            Pump(() => LocalCache.Gamer.HeroList.Exists(h => h.Hero.HeroID == 102), "the evolved hero");

            // The evolved hero 102 keeps level 60, and the old UniqueID is gone from the cache
            // along with hero 202.
            Assert.Equal(60, Owned(102).Hero.Level);
            Assert.DoesNotContain(LocalCache.Gamer.HeroList, h => h.Hero.HeroID == 202 || h.Hero.UniqueID == hero.Hero.UniqueID);
            Assert.Equal(money - cost, Money());
            Assert.Contains(ServerGamer.PvEData.HeroList, h => h.HeroID == 102);
        }
    
        [Fact]
        public void DetailsBreakThroughButtonTakesThePickedMaterialAndRaisesThePowerLevel()
        {
            EnterTown();
            HeroContainer hero = Give(101, 60);  // at its cap, NormalMaxLevel 60
            Give(202);
            int money = Money();
            // The break-through cost is taken from the hero as it is before the break.
            int cost = Calculation.Instance().GetHeroPowerUpCost(hero.Hero);
            Detail(hero);
            Tap("heroInfoControl(Clone)/btnBreak");
            Pump(() => Host.Find("UIHeroBreakThroughPanel/btnMat") != null, "the break-through screen");

            Tap("UIHeroBreakThroughPanel/btnMat");
            Pump(() => Host.Find("grid/0") != null, "the material picker");
            // Exactly one material row is offered in the picker.
            Assert.Null(Host.Find("grid/1"));
            Tap("grid/0");
            Tap("UIMatHeroList/confirmBtn");
            Pump(() => Host.Find("UIHeroBreakThroughPanel/btnConfirm") != null, "the break-through screen again");
            Tap("UIHeroBreakThroughPanel/btnConfirm");
            // The break needs a second confirmation through buttonCenter.
            Tap("buttonCenter");
            Pump(() => hero.Hero.PowerLevel == 1 || Owned(202) == null, "the break through");

            Assert.Equal(1, LocalCache.Gamer.GetHero(hero.Hero.UniqueID).Hero.PowerLevel);
            // After one power level the cap rises from 60 to 70.
            Assert.Equal(70, LocalCache.Gamer.GetHero(hero.Hero.UniqueID).Hero.MaxLevel);
            Assert.Null(LocalCache.Gamer.HeroList.Find(h => h.Hero.HeroID == 202));
            Assert.Equal(money - cost, Money());
        }
    
        [Fact]
        public void FusionFromTheVillageTurnsThreeSameStarHeroesIntoANewHero()
        {
            EnterTown();
            List<HeroContainer> materials = new List<HeroContainer> { Give(103), Give(103), Give(103) };  // the starters are in the formation
            int money = Money();
            Tap("FusionButton");
            Pump(() => Host.Find("UIHeroFusionPanel/buttonSame") != null, "the fusion screen");
            Tap("UIHeroFusionPanel/buttonSame");
            Tap("UIHeroFusionPanel/btnHero");
            Pump(() => Host.Find("grid/0") != null, "the material picker");
            materials.ForEach(TapRow);
            Tap("UIMatHeroList/confirmBtn");
            // Once the three materials are picked, the cost label must read 1000, the amount the
            // money must fall by.
            Pump(() => Label("UIHeroFusionPanel/labelCosts") == "1000", "the fusion cost");

            Tap("UIHeroFusionPanel/btnFusion");
            // Three starters plus three materials, minus the three consumed, plus one result,
            // gives four heroes.
            Pump(() => LocalCache.Gamer.HeroList.Count == 4 && Label("UIHeroFusionPanel/labelResultNum") == "x1", "the fusion and its result");
            Assert.All(materials, m => Assert.Null(Row(m)));

            Assert.Equal(money - 1000, Money());
            Assert.DoesNotContain(LocalCache.Gamer.HeroList, materials.Contains);
            int won = LocalCache.Gamer.HeroList.Last().Hero.HeroID;
            // The new hero must be the HeroID of an item in the drop list of the first 2-star
            // forge group that is not an advance group.
            Assert.Contains(won, Game.World.Sources.List<HeroForgeGroupSource>().First(f => f.StarLevel == 2 && !f.IsAdvance).DropList
                .Select(d => Game.World.Sources.Get<ItemSource>(d.ItemID).HeroID));
            Assert.Equal(4, ServerGamer.PvEData.HeroList.Count);
        }
    
        [Fact]
        public void SellTabSellsThePickedHeroForItsPrice()
        {
            EnterTown();
            HeroContainer hero = Give(104, 3);
            int money = Money();
            Tap("HeroButton");
            Pump(() => Label("LabelNum") != string.Empty, "the hero list");
            Tap("UIHeroInfoListPanel/btnSell");
            // The sell total starts at 0 before any pick, and the list must already offer the new
            // hero.
            Pump(() => Label("UISellHeroList/labelRes") == "0" && Row(hero) != null, "the sell list");
            Assert.Null(Row(Owned(101)));  // a line-up hero is not offered
            TapRow(hero);
            // The hero is Lv.3, and the shown total is three times its source Price.
            Assert.Equal((3 * hero.Hero.Data.Price).ToString(), Label("UISellHeroList/labelRes"));
            Tap("UISellHeroList/confirmBtn");
            Pump(() => Host.Find("PopSellHeroMenu/btnConfirm") != null, "the sell confirmation");
            Tap("PopSellHeroMenu/btnConfirm");
            Pump(() => LocalCache.Gamer.GetHero(hero.Hero.UniqueID) == null, "the sale");

            Assert.Equal(money + 3 * hero.Hero.Data.Price, Money());
            // Three starters plus the given hero, minus the one sold, leaves three on the server.
            Assert.Equal(3, ServerGamer.PvEData.HeroList.Count);
        }
    
        [Fact]
        public void SortByStarsOrdersTheHeroRows()
        {
            EnterTown();
            Tap("HeroButton");
            Pump(() => Label("LabelNum") != string.Empty, "the hero list");
            Tap("UIHeroInfoListPanel/btnSort");
            Pump(() => Host.Find("PopHeroSortMenu/sortBtn1") != null, "the sort pop-up");
            Tap("PopHeroSortMenu/sortBtn1");
            Pump(() => Host.Find("PopHeroSortMenu") == null, "the sort pop-up to close");

            string[] byStars = LocalCache.Gamer.HeroList.Select(h => h.Hero).OrderByDescending(h => h.Data.StarLevel).Select(h => h.Data.Name).ToArray();
            Assert.Equal(byStars, new[] { "0", "1", "2" }.Select(row => Label("grid/" + row + "/nameInfo")));
            // The ascending order must differ, or the check above could not tell the sort
            // direction apart.
            Assert.NotEqual(byStars, LocalCache.Gamer.HeroList.Select(h => h.Hero).OrderBy(h => h.Data.StarLevel).Select(h => h.Data.Name));

            // On equal keys star level, then level, then HeroID decide, whatever order the list had.
            Owned(103).Hero.Level = 2;
            // Each starting order is a rotation of the three starters, and hero 103 was raised to
            // level 2 on the client only. The sort must settle all three on 101, 103, 104.
            foreach (int[] order in new[] { new[] { 101, 104, 103 }, new[] { 104, 103, 101 }, new[] { 103, 101, 104 } })
            {
                // Owned still finds each hero because the list being replaced holds the same three
                // containers.
                LocalCache.Gamer.HeroList = order.Select(Owned).ToList();
                LocalCache.Gamer.SortHeroList(HeroSortType.RANK);
                Assert.Equal(new[] { 101, 103, 104 }, LocalCache.Gamer.HeroList.Select(h => h.Hero.HeroID));
            }
        }
    
        [Fact]
        public void DexListsEveryHeroInDexOrderAndOpensTheDetailOfOneNotOwned()
        {
            EnterTown();
            Tap("HeroButton");
            Pump(() => Label("LabelNum") != string.Empty, "the hero list");
            Tap("UIHeroInfoListPanel/btnGal");
            Pump(() => Host.Find("UIHeroGalleryListPanel") != null && Label("grid/0/levelInfo") == "No.1", "the dex");

            // The dex holds only sources with a positive DexIndex, in that order, and its first
            // row is labelled No.1.
            List<HeroSource> dex = Game.World.Sources.List<HeroSource>().Where(h => h.DexIndex > 0).OrderBy(h => h.DexIndex).ToList();
            Assert.Equal(dex.Select(h => h.Name), Enumerable.Range(0, dex.Count).Select(row => Label("grid/" + row + "/nameInfo")));
            // The first dex entry whose HeroID the gamer does not own, so its detail comes from
            // source data alone.
            int notOwned = dex.FindIndex(h => !LocalCache.Gamer.HeroList.Exists(o => o.Hero.HeroID == h.HeroID));
            Tap("grid/" + notOwned);
            Pump(() => Label("heroDetail(Clone)/nameLab") != string.Empty, "the hero detail");
            Assert.Equal(dex[notOwned].Name, Label("heroDetail(Clone)/nameLab"));
        }
    
        [Fact]
        public void FragmentsShowTheirCountsAndAShortOneShowsWhereItDrops()
        {
            EnterTown();
            GiveItems(421, 12);
            Tap("HeroChipsButton");
            Pump(() => Label("grid/0/levelInfo") != string.Empty, "the fragment list");

            // There are two fragment rows in an order the test does not rely on, so the 12/30 row
            // is found by its label.
            string[] counts = { Label("grid/0/levelInfo"), Label("grid/1/levelInfo") };
            Assert.Contains("12/30", counts);
            Assert.Contains("0/20", counts);
            Tap("grid/" + Array.IndexOf(counts, "12/30"));
            Pump(() => Host.Find("PopMainHeroFromlList") != null && Host.Find("listItem(Clone)") != null, "where the fragment drops");
            Assert.True(Shown("(12/30)"));
            Assert.EndsWith(Game.World.Sources.Get<CampaignSource>(2).Name, Label("listItem(Clone)/objs0"));
            // Only one drop place is listed, and it ends with the name of campaign 2.
            Assert.Null(Host.Find("listItem(Clone)#2"));
        }
    
        [Fact]
        public void FullFragmentMergesIntoItsHero()
        {
            EnterTown();
            GiveItems(421, 30);
            int money = Money();
            Tap("HeroChipsButton");
            Pump(() => Label("grid/0/levelInfo") != string.Empty, "the fragment list");
            // Whichever row shows 30/30 is tapped.
            Tap(Label("grid/0/levelInfo") == "30/30" ? "grid/0" : "grid/1");
            Pump(() => Label("heroFragmentMerge(Clone)/labelHeroPieces") == "30/30", "the merge screen");
            Assert.Equal("Hero 1", Label("heroFragmentMerge(Clone)/labelHeroName"));

            Tap("heroFragmentMerge(Clone)/btnMerge");
            Pump(() => LocalCache.Gamer.HeroList.Count == 4, "the merged hero");

            Assert.Equal(101, LocalCache.Gamer.HeroList.Last().Hero.HeroID);
            Assert.DoesNotContain(LocalCache.Gamer.ItemList, i => i.ItemID == 421);
            // Merging charges the ForgeCost of item 1101, the item the fragments forge into.
            Assert.Equal(money - Game.World.Sources.Get<ItemSource>(1101).ForgeCost, Money());
            Pump(() => Host.Find("heroFragmentMerge(Clone)") == null && Host.Find("UIHeroFormationList") != null, "the fragment list again");
            Sync();
            Assert.False(Shown(model.TxtConstants.TXT_DATAUNSYNC));  // one tap, one request: no second, refused forge
            Tap("UIHeroFormationList/btnBack");
            Pump(() => Host.Find("UIHeroFormationList") == null, "the fragment list closed");
        }
    
        [Fact]
        public void FeedBreakAndSkillAreRefusedWithoutTheMoneyTheRightMaterialOrRoomToGrow()
        {
            EnterTown();
            HeroContainer hero = Owned(101);
            // Hero 104 is given at level 40. The material is starter 103.
            HeroContainer capped = Give(104, 40);
            Guid material = Owned(103).Hero.UniqueID;

            AssertRefused(() => COTK.Controllers.DataSender.FeedHero(material.ToString(), capped.Hero.UniqueID));
            AssertRefused(() => COTK.Controllers.DataSender.BrkHero(material.ToString(), capped.Hero.UniqueID));
            // An unknown material Guid must be refused too.
            AssertRefused(() => COTK.Controllers.DataSender.FeedHero(Guid.NewGuid().ToString(), hero.Hero.UniqueID));
            // The server is left one coin short of feeding starter 103 to hero 101.
            SetServerMoney(Calculation.Instance().GetHeroMergeCost(hero.Hero, new List<Hero> { Owned(103).Hero }) - 1);
            // The expected box is TXT_ERRORCODE, the NotEnoughValue code in lowercase hexadecimal
            // (a value of 26 would read 1a), a newline and the localized text.
            string notEnough = model.TxtConstants.TXT_ERRORCODE + Convert.ToString((int)DrasaNia.Framework.GameExceptionType.NotEnoughValue, 16) + "\n" + LanguageCache.Get("Exception_NotEnoughValue");
            AssertRefused(() => COTK.Controllers.DataSender.FeedHero(material.ToString(), hero.Hero.UniqueID), notEnough);
            AssertRefused(() => COTK.Controllers.DataSender.UpgradeSkill(hero.Hero.UniqueID, 1, material.ToString()), notEnough);
        }

        [Fact]
        public void EvolveWithoutTheMaterialNeedsGemsAndPromotionNeedsLevelAndTheRanksEquipment()
        {
            EnterTown();
            HeroContainer hero = Give(101, 60);
            // Evolving without the material and without paying gems is refused, and so is a
            // promotion at the start.
            AssertRefused(() => COTK.Controllers.DataSender.EvoHero(hero.Hero.UniqueID, false));
            AssertRefused(() => COTK.Controllers.DataSender.UpgradeRank(hero.Hero.UniqueID));

            int gems = GameValueHelper.Get(LocalCache.Gamer.ValueList, GameValueType.RMB);
            COTK.Controllers.DataSender.EvoHero(hero.Hero.UniqueID, true);
            Pump(() => LocalCache.Gamer.HeroList.Exists(h => h.Hero.HeroID == 102), "the evolution bought with gems");
            // Buying the evolution with gems costs 50 per star of hero 202.
            Assert.Equal(gems - Game.World.Sources.Get<HeroSource>(202).StarLevel * 50, GameValueHelper.Get(LocalCache.Gamer.ValueList, GameValueType.RMB));

            HeroContainer evolved = Owned(102);
            Hero server = ServerGamer.PvEData.HeroList.Find(h => h.HeroID == 102);
            lock (Game.World)
            {
                // The player is at level 10 but holds one piece fewer than the rank-1 equipment
                // list, so the promotion is refused.
                ServerGamer.CoreData.Level = 10;
                server.EquipList = server.Data.RankEquipList.Where(e => e.Rank == 1).Select(e => new Item(e.ItemID)).ToList();
                server.EquipList.RemoveAt(0);
            }
            AssertRefused(() => COTK.Controllers.DataSender.UpgradeRank(evolved.Hero.UniqueID));
            lock (Game.World)
            {
                // With the full rank-1 set the promotion goes through, the server rank becomes 2
                // and the equipment list is emptied.
                server.EquipList = server.Data.RankEquipList.Where(e => e.Rank == 1).Select(e => new Item(e.ItemID)).ToList();
            }
            COTK.Controllers.DataSender.UpgradeRank(evolved.Hero.UniqueID);
            Pump(() => evolved.Hero.Rank == 2, "the promotion");
            Assert.Equal(2, server.Rank);
            Assert.Empty(server.EquipList);
        }

        [Fact]
        public void FusionForgeAndSaleRefuseWhatTheGamerDoesNotHaveOrALineUpHolds()
        {
            EnterTown();
            // Only two hero IDs are joined with ';' here, where the fusion test sends three.
            string twoOfThree = string.Join(";", new[] { Owned(103), Give(103) }.Select(h => h.Hero.UniqueID));
            AssertRefused(() => COTK.Controllers.DataSender.FusionHero(false, 2, twoOfThree));
            AssertRefused(() => COTK.Controllers.DataSender.SellHero(Guid.NewGuid().ToString()));
            // Hero 101 is a starter, and selling it must be refused.
            AssertRefused(() => COTK.Controllers.DataSender.SellHero(Owned(101).Hero.UniqueID.ToString()));
            // 29 fragments are one short of the 30 shown as a full fragment in
            // FullFragmentMergesIntoItsHero.
            GiveItems(421, 29);
            AssertRefused(() => COTK.Controllers.DataSender.ForgeItem(ItemHelper.createItem(1101, 1)));

            GiveItems(421, 1);
            lock (Game.World)
            {
                // Capping the slots at the current hero count leaves no room for the forged hero.
                ServerGamer.PvEData.MaxHeroSlotNumber = ServerGamer.PvEData.HeroList.Count;
            }
            AssertRefused(() => COTK.Controllers.DataSender.ForgeItem(ItemHelper.createItem(1101, 1)));
            // Neither refused forge may take fragments, so the server still holds all 30.
            Assert.Equal(30, ServerGamer.ItemData.ItemList.Where(i => i.ItemID == 421).Sum(i => i.Number));
        }
    
        [Fact]
        public void DetailsSkillButtonFeedsThePickedMaterialToTheSkill()
        {
            EnterTown();
            HeroContainer hero = Owned(101);
            HeroContainer material = Give(203);
            int money = Money();
            Detail(hero);
            // The skill button's name ends in the SkillType.Normal value as a number.
            Tap("heroInfoControl(Clone)/btnSkill" + (int)SkillType.Normal);
            Pump(() => Host.Find("UIHeroMergePanel/matPositions0") != null, "the skill screen");
            Settle();
            string name = hero.Hero.SkillList.Find(k => k.SkillID == 1).Data.Name;
            Assert.Equal(name + "(Lv.1)", Label("UIHeroMergePanel/labelTechName"));  // a new hero's skill is at Level 0

            Tap("UIHeroMergePanel/matPositions0");
            Pump(() => Row(material) != null, "the material picker");
            TapRow(material);
            Tap("UIMatHeroList/confirmBtn");
            Pump(() => Label("UIHeroMergePanel/matPositions0/atlasPrefab0(Clone)/nameInfo") == material.Hero.Data.Name, "the pick on the skill screen");
            // The skill screen must show a cost of 500 and the material's SkillExp as the gain.
            Assert.Equal("500", Label("UIHeroMergePanel/labelCost"));
            Assert.Equal(material.Hero.Data.SkillExp.ToString(), Label("UIHeroMergePanel/labelGainExp"));
            Tap("UIHeroMergePanel/btnConfirm");
            Pump(() => LocalCache.Gamer.GetHero(material.Hero.UniqueID) == null, "the skill upgrade");

            // The gained experience must be the material's SkillExp, in the client cache and on
            // the server alike.
            Assert.Equal(material.Hero.Data.SkillExp, hero.Hero.SkillList.Find(k => k.SkillID == 1).Exp);
            Assert.Equal(money - 500, Money());
            Assert.Equal(material.Hero.Data.SkillExp, ServerGamer.PvEData.HeroList.Find(h => h.UniqueID == hero.Hero.UniqueID).SkillList.Find(k => k.SkillID == 1).Exp);
            Pump(() => Label("UIHeroMergePanel/labelTechName") == name + "(Lv.2)", "the skill shown at its next level");
        }
    
        [Fact]
        public void DetailsPromoteButtonRaisesTheRankAndShowsRankAndPowerBeforeAndAfter()
        {
            EnterTown();
            HeroContainer hero = Owned(101);
            lock (Game.World)
            {
                // Server and client both get level 10 and the full rank-1 set, so the client's
                // checks and the server's both allow the promotion.
                ServerGamer.CoreData.Level = 10;
                ServerGamer.PvEData.HeroList.Find(h => h.UniqueID == hero.Hero.UniqueID).EquipList = hero.Hero.Data.RankEquipList.Where(e => e.Rank == 1).Select(e => new Item(e.ItemID)).ToList();
            }
            hero.Hero.EquipList = hero.Hero.Data.RankEquipList.Where(e => e.Rank == 1).Select(e => new Item(e.ItemID)).ToList();
            // Power is computed before the promotion, since LabelPower must show this earlier
            // value.
            int power = Calculation.Instance().CalculateHeroPower(hero.Hero);
            Detail(hero);
            Tap("heroInfoControl(Clone)/btnPromote");
            Pump(() => Label("PopHeroPromotionMenu/LabelToPower") != string.Empty, "the promotion result");

            Assert.Equal(2, hero.Hero.Rank);
            Assert.Equal(LanguageCache.Get("RANK_1"), Label("PopHeroPromotionMenu/LabelRank"));
            Assert.Equal(LanguageCache.Get("RANK_2"), Label("PopHeroPromotionMenu/LabelToRank"));
            Assert.Equal(power.ToString(), Label("PopHeroPromotionMenu/LabelPower"));
            Assert.Equal(2, ServerGamer.PvEData.HeroList.Find(h => h.UniqueID == hero.Hero.UniqueID).Rank);
            Tap("PopHeroPromotionMenu/btnClose");
            Pump(() => Host.Find("PopHeroPromotionMenu") == null, "the result to close");
        }

        [Fact]
        public void DetailsEquipmentSlotEquipsTheItemTheBagHolds()
        {
            EnterTown();
            HeroContainer hero = Owned(101);
            GiveItems(302, 1);
            Detail(hero);
            // With item 302 in the bag, slot 1 shows status 0 and slot 2 shows status 2. After
            // equipping, slot 1 shows status 3.
            Assert.Equal(model.TxtConstants.TXT_EQUIPSTATUS[0], Label("heroInfoControl(Clone)/equipSlots1/quantityInfo"));
            Assert.Equal(model.TxtConstants.TXT_EQUIPSTATUS[2], Label("heroInfoControl(Clone)/equipSlots2/quantityInfo"));

            Tap("heroInfoControl(Clone)/equipSlots1");
            Pump(() => Host.Find("PopEquipMergeMenu/buttonEquip") != null, "the item's equip button");
            Tap("PopEquipMergeMenu/buttonEquip");
            Pump(() => hero.Hero.EquipList.Exists(e => e.ItemID == 302), "the item worn");

            Settle();
            Assert.Equal(model.TxtConstants.TXT_EQUIPSTATUS[3], Label("heroInfoControl(Clone)/equipSlots1/quantityInfo"));
            Assert.DoesNotContain(LocalCache.Gamer.ItemList, i => i.ItemID == 302);
            Assert.Contains(ServerGamer.PvEData.HeroList.Find(h => h.UniqueID == hero.Hero.UniqueID).EquipList, e => e.ItemID == 302);
        }
    }
}
