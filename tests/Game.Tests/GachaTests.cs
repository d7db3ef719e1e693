/*
 * Drives the recruit (gacha) screens through the UI and checks each outcome against both the
 * server's gamer state and the client's cached copy. OpenGacha is the entry point for most tests.
 * Draw taps a button and holds the test until the client's hero list has grown by the expected
 * count. The refusal tests desync the two sides on purpose: one test lowers the server's gems, the
 * other the server's hero-bag size, so the client sends a request and the server turns it down.
 * Server-side changes are made under the lock on Game.World. The last test adds a ranking rival to
 * the world and removes it again in a finally block.
 */
using System.Linq;
using CYMEZO.Game;
using DrasaNia.Framework;
using model;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Recruiting heroes from the village: the draw screen, the gacha-point box, the draw
    /// result with its reveal, the limited recruit screen, and the draws refused for a cost the gamer cannot pay or a full
    /// hero bag.
    /// </summary>
    [Collection("Engine")]
    public class GachaTests : Play
    {
        private void OpenGacha()
        {
            EnterTown();
            Tap("GachaButton");
            // The gem label holds text only once the screen has filled it, so a non-empty label
            // marks the screen as ready.
            Pump(() => Label("labelGemOnce") != string.Empty, "the recruit screen");
        }

        private static int ClientHeroes { get { return LocalCache.Gamer.HeroList.Count; } }

        private static int ServerHeroes { get { return ServerGamer.PvEData.HeroList.Count; } }

        private static int ServerValue(GameValueType type)
        {
            return GameValueHelper.Get(ServerGamer.ValueList, type);
        }

        /// <summary>Sets a value on the server and in the client's cache alike.</summary>
        private static void SetValue(GameValueType type, int value)
        {
            lock (Game.World)
            {
                // ValueList.Change takes a delta, so the current value is subtracted from the
                // target. For example, if the server holds 30 points and the target is 100, Change
                // receives +70.
                ServerGamer.ValueList.Change(type, value - ServerValue(type));
            }
            // The client cache gets the same delta treatment, so both sides end at value even if
            // they started apart.
            LocalCache.Gamer.ValueList.Change(type, value - LocalCache.Gamer.GetGameValue(type));
        }

        /// <summary>Taps a draw button and waits for the result popup with the heroes it adds.</summary>
        private static void Draw(string button, int heroes)
        {
            int before = ClientHeroes;
            Tap(button);
            // Both conditions must hold before the test moves on. The popup alone could appear
            // before the hero list reaches before + heroes, which would break the caller's checks.
            Pump(() => Host.Find("PopGetHeroMenu") != null && ClientHeroes == before + heroes, "the drawn heroes");
            // The OK button shows up later than the popup, and callers tap it next.
            Pump(() => Host.Find("btnOKRoot") != null, "the result's buttons");
        }

        [Fact]
        public void FreeGemDrawAddsAHeroShowsItAndStartsTheCountdown()
        {
            OpenGacha();
            Assert.Equal(TxtConstants.TXT_FREETOGACHA, Label("labelGemOnce"));
            int heroes = ServerHeroes;

            Draw("btnGachaGem", 1);

            Assert.Equal(heroes + 1, ServerHeroes);
            Hero drawn = ServerGamer.PvEData.HeroList.Last();
            Assert.Equal(SourceCache<HeroSource>.GetSource(drawn.HeroID).Name, Label("hero0/nameInfo"));
            // The first gem draw is free, so the gem balance is still the starting amount.
            Assert.Equal(StartGems, LocalCache.Gamer.GetGameValue(GameValueType.RMB));
            // One draw credits 10 gacha points. The ten-draw test below sees 100.
            Assert.Equal(10, LocalCache.Gamer.GetGameValue(GameValueType.GachaPoint));
            // Once the free draw is used, the gem label shows the price instead of the free text.
            Assert.Equal("280", Label("labelGemOnce"));
            // The free countdown of gacha 2 has restarted and lies at least 47 hours ahead.
            Assert.True(ServerGamer.ExtraData.GachaList.Single(g => g.GachaID == 2).NextFreeTime > System.DateTime.Now.AddHours(47));

            Tap("btnOKRoot");
            Pump(() => Host.Find("PopGetHeroMenu") == null, "the result to close");
        }

        [Fact]
        public void GemTenDrawPaysItsPriceForTenHeroes()
        {
            OpenGacha();
            int heroes = ServerHeroes;

            Draw("btnGachaGemTen", 10);

            Assert.Equal(heroes + 10, ServerHeroes);
            // Gems are checked on both sides to prove the client's cache followed the server's
            // charge.
            Assert.Equal(StartGems - 2520, ServerValue(GameValueType.RMB));
            Assert.Equal(StartGems - 2520, LocalCache.Gamer.GetGameValue(GameValueType.RMB));
            Assert.Equal(100, LocalCache.Gamer.GetGameValue(GameValueType.GachaPoint));
        }

        [Fact]
        public void CouponPaysTheGemDrawDuringTheCountdown()
        {
            OpenGacha();
            // This first draw uses the free draw, so the next gem draw falls inside the countdown.
            Draw("btnGachaGem", 1);
            Tap("btnOKRoot");
            lock (Game.World)
            {
                // The coupon goes into the server's and the client's item lists with the same ID
                // and slot, so both sides agree the gamer holds it.
                ServerGamer.ItemData.ItemList.Add(new Item(563, 1) { SlotKey = 99 });
            }
            LocalCache.Gamer.ItemList.Add(new Item(563, 1) { SlotKey = 99 });

            Draw("btnGachaGem", 1);

            // The coupon is gone on both sides, and the gems are unchanged, so the coupon paid for
            // the draw.
            Assert.Null(ItemHelper.getGachaCoupon(LocalCache.Gamer));
            Assert.DoesNotContain(ServerGamer.ItemData.ItemList, i => i.ItemID == 563);
            Assert.Equal(StartGems, ServerValue(GameValueType.RMB));
        }

        [Fact]
        public void PointBoxPreviewsItsRewardsUntilFullThenGivesItsHeroWithTheReveal()
        {
            OpenGacha();
            int heroes = ServerHeroes;
            Tap("BtnGachaBox");
            // With too few points, tapping the box only previews its rewards and adds no hero, as
            // the hero-count check confirms.
            Pump(() => Shown("x100"), "the box's rewards");
            Assert.Equal("Hero 5", Label("rootGrid1/listItem0(Clone)/objs1/atlasPrefab0(Clone)/nameInfo"));
            Assert.Equal(heroes, ServerHeroes);
            Settle();

            // Filling the box to 100 points on both sides lets the next tap claim it.
            SetValue(GameValueType.GachaPoint, 100);

            Tap("BtnGachaBox");
            Pump(() => Host.Find("gachaShowUI(Clone)") != null, "the reveal");
            Assert.Equal("Hero 5", Label("gachaShowUI(Clone)/labelName"));
            // While the reveal is showing, the result's OK button is not there yet. It only
            // appears after showNext.
            Assert.Null(Host.Find("btnOKRoot"));
            Tap("showNext");
            Pump(() => Host.Find("btnOKRoot") != null, "the result's buttons after the reveal");

            Assert.Null(Host.Find("gachaShowUI(Clone)"));
            Assert.Equal(106, ServerGamer.PvEData.HeroList.Last().HeroID);
            // Claiming the box empties the gacha points on both the server and the client.
            Assert.Equal(0, ServerValue(GameValueType.GachaPoint));
            Assert.Equal(0, LocalCache.Gamer.GetGameValue(GameValueType.GachaPoint));
        }

        [Fact]
        public void DrawTheGamerCannotPayIsRefused()
        {
            OpenGacha();
            int heroes = ServerHeroes;

            // No wine: the screen refuses at once.
            Tap("btnGachaWineTen");
            Assert.True(Shown(LanguageCache.Get("TXT_NOT_ENOUGH_WINE")));

            // Gems spent elsewhere: the client still thinks it can pay, and the server refuses.
            lock (Game.World)
            {
                // Only the server loses gems, down to 100. The client's cache still holds
                // StartGems, so the client sends the request and the refusal must come from the
                // server.
                ServerGamer.ValueList.Change(GameValueType.RMB, 100 - StartGems);
            }
            Tap("btnGachaGemTen");
            Pump(() => Shown(TxtConstants.TXT_DATAUNSYNC), "the server's refusal");

            Assert.Equal(heroes, ServerHeroes);
            // A refused draw adds no hero on either side.
            Assert.Equal(heroes, ClientHeroes);
            Assert.Equal(100, ServerValue(GameValueType.RMB));
        }

        [Fact]
        public void FullHeroBagRefusesTheDraw()
        {
            OpenGacha();
            int heroes = ServerHeroes;

            // Setting the client's bag size to its current hero count makes the client see the bag
            // as full and refuse before sending anything.
            LocalCache.Gamer.MaxHeroSlotNumber = ClientHeroes;
            Tap("btnGachaGem");
            Pump(() => Host.Find("PopMainHeroFullMenu") != null, "the full bag box");

            // Now the client believes there are 10 free slots, while the server's bag is full, so
            // the refusal comes from the server.
            LocalCache.Gamer.MaxHeroSlotNumber = ClientHeroes + 10;
            lock (Game.World)
            {
                ServerGamer.PvEData.MaxHeroSlotNumber = heroes;
            }
            Tap("btnGachaGem");
            Pump(() => Shown(TxtConstants.TXT_DATAUNSYNC), "the server's refusal");

            Assert.Equal(heroes, ServerHeroes);
            Assert.Equal(heroes, ClientHeroes);
            // The refused free draw leaves the free-draw time unused, so its countdown has not
            // restarted.
            Assert.True(ServerGamer.ExtraData.GachaList.Single(g => g.GachaID == 2).NextFreeTime <= System.DateTime.Now);
        }

        [Fact]
        public void LimitedGachaFreeDrawAddsAHeroAndTheLimitedScore()
        {
            EnterTown();
            Tap("ActiveGachaButton");
            Pump(() => Label("UIActivityGachaMenu/labelGemOnce") != string.Empty, "the limited recruit screen");
            Assert.Equal(TxtConstants.TXT_FREETOGACHA, Label("UIActivityGachaMenu/labelGemOnce"));
            int heroes = ServerHeroes;

            Draw("btnLimitGem", 1);

            Assert.Equal(heroes + 1, ServerHeroes);
            Assert.Equal(StartGems, ServerValue(GameValueType.RMB));
            // The limited draw credits its own GachaPoint_SA score, 10 for one draw, and leaves
            // the gems untouched.
            Assert.Equal(10, ServerValue(GameValueType.GachaPoint_SA));
            Assert.Equal("10", Label("UIActivityGachaMenu/labelRewardHint"));
            Assert.Equal("300", Label("UIActivityGachaMenu/labelGemOnce"));
        }

        [Fact]
        public void LimitedDrawsScoreInTheActivityWhoseRankingListsTheGamersByScore()
        {
            Gamer top;
            lock (Game.World)
            {
                // A progress entry for the limited-gacha activity, with a score of 1000000, puts
                // the created gamer at the top of that activity's ranking.
                SpecialActivityProgress progress = new SpecialActivityProgress { SourceID = GamerHelper.getSPLimitGachaID(), Group = 1 };
                progress.ObjectiveList.Add(new ProgressObjective { Status = 1000000 });
                top = Game.World.CreateGamer("top26", "Top26");
                top.SpecialActivityData.ProgressList.Add(progress);
            }
            try
            {
                EnterTown();
                Tap("ActiveGachaButton");
                Pump(() => Label("UIActivityGachaMenu/labelGemOnce") != string.Empty, "the limited recruit screen");
                Draw("btnLimitGem", 1);
                Tap("btnOKRoot");
                Tap("btnLimitRank");
                // The ranking is ready once the player's own score reads 10 from the one draw and
                // the first row shows the rival gamer.
                Pump(() => Label("labelSelfLevel") == "10" && Label("grid/0/objs1") == "Top26", "the gamer's score and the first row");
                Assert.NotEqual(TxtConstants.TXT_RANK_NOTINCLUDE, Label("labelSelfRank"));
                Assert.Equal("1000000", Label("grid/0/objs0"));
            }
            finally
            {
                lock (Game.World)
                {
                    // The rival is removed in finally, so later tests in the same world never see
                    // it, even when an assert above fails.
                    Game.World.Gamers.Remove(top.GamerID);
                }
            }
        }
    }
}
