/*
 * Plays the campaign through the client's UI: the chapter map, stage fights in the ARENA scene,
 * their win and loss dialogs, revives, sweeps, Elite resets, the star box, time-limited stages and
 * a battle resumed after a restart. Each test enters the village, seeds server and client gamer
 * data by hand where a precondition is needed, taps named scene objects, and uses Pump to wait for
 * a UI or data condition before asserting on both sides. FightStage and WinFirstStage are the
 * shared paths into and through a fight, and Heroes reads the attacking units of the running
 * fight. Several tests depend on the starting stage 1-1-1 giving 100 money, 10 exp and costing 6
 * energy.
 */
using System.Linq;
using CYMEZO.Game;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Campaign: chapter map, stages, the fight in the ARENA scene and its end, sweeps, resets, the star box, time-limited stages.</summary>
    [Collection("Engine")]
    public class BattleTests : Play
    {
        /// <summary>Village, chapter map, stage 1-1-1, line-up, the fight; through the win dialog back to the village.</summary>
        void FightStage(string stage = "1-1-1")
        {
            // The path always goes through chapter1-1, so any stage passed in must be listed in
            // that chapter.
            Tap("BattleButton");
            Pump(() => Host.Find("chapter1-1") != null, "the chapter map");
            Tap("chapter1-1");
            Pump(() => Host.Find(stage + "/objs7") != null, "the stage list");
            // The stage's objs7 child opens its line-up; other children used below are objs5 for
            // the sweep, objs6 for drops, objs20 for the Elite reset and objs3 for the attempts
            // label.
            Tap(stage + "/objs7");
            Pump(() => Host.Find("goButton") != null, "the line-up");
            Tap("goButton");
            // Ends as soon as the ARENA scene is loaded; callers then wait for the fight object or
            // for the end dialog themselves.
            Pump(() => Application.loadedLevel == Scenes.ARENA, "the battle scene");
        }

        [Fact]
        public void CampaignFightIsWonPaidAndLeadsBackToTheStages()
        {
            EnterTown();
            // Money and energy are read before the fight so the reward and the cost can be checked
            // as differences.
            int money = GameValueHelper.Get(LocalCache.Gamer.ValueList, GameValueType.Money);
            int energy = LocalCache.Gamer.Energy;
            FightStage();
            Pump(() => Host.Find("winDialog(Clone)") != null, "the win", 60);
            // The win dialog shows stage 1-1-1's reward of 100 money and 10 exp.
            Assert.Equal("100", Label("moneyLabel"));
            Assert.Equal("10", Label("expLabel"));
            Tap("OKButton");
            // Back in the village, the stage list opens again with the next stage reached.
            Pump(() => Application.loadedLevel == Scenes.FARM && Host.Find("1-1-2") != null, "the stage list after the fight", 40);
            Assert.Equal(money + 100, GameValueHelper.Get(LocalCache.Gamer.ValueList, GameValueType.Money));
            // The fight costs 6 energy, and the win records three stars on the client and one win
            // on the server.
            Assert.Equal(energy - 6, LocalCache.Gamer.Energy);
            CampaignHistory history = LocalCache.Gamer.CampaignHistoryList.Single(h => h.CampaignID == 1);
            Assert.Equal(3, history.StarLevel);
            Assert.Equal(1, ServerGamer.PvEData.CampaignHistoryList.Single(h => h.CampaignID == 1).WinTimes);
        }

        /// <summary>
        /// The attacking side's units of the running fight, in battleUnits order; Heroes[0] is the
        /// first hero of the line-up.
        /// </summary>
        static COTK.Models.HeroUnitModel[] Heroes
        {
            get { return Fight.battleUnits.Where(u => u.getGameSide() == model.GameSide.attacker).ToArray(); }
        }

        [Fact]
        public void ATapOnALitHeadCastsTheHerosSkillForItsFury()
        {
            EnterTown();
            FightStage();
            Pump(() => Fight != null, "the fight");
            // The first hero's head sits in the middle slot of three; it lights when the fury covers the skill's cost (5).
            const string head = "oddpoints1/skillHeroHead(Clone)";
            // Before any fury is added, the head has no frame child, which is its lit marker.
            Assert.Null(Host.Find(head + "/frame"));
            Fight.GetFuryRecorder(model.GameSide.attacker).addFury(5);   // the fury of five seconds at once, before the fight is won
            Pump(() => Host.Find(head + "/frame") != null, "the head lit");
            // The fury is read after the head lights, so the later check shows that the cast paid
            // from it.
            int fury = Fight.GetFuryRecorder(model.GameSide.attacker).getCurrentFury();
            Assert.Equal(0, Heroes[0].GetRestCDTime());   // auto is off: no hero casts by himself
            // Tapping the lit portrait casts the main skill: its name appears in the skill label,
            // its cooldown starts and the fury drops.
            Tap(head + "/atlasPrefab0(Clone)");
            Assert.Equal(Heroes[0].getMainSkill().mobSkill.Name, Label("UIArena/skillname"));
            Assert.True(Heroes[0].GetRestCDTime() > 0);
            Assert.True(Fight.GetFuryRecorder(model.GameSide.attacker).getCurrentFury() < fury);
        }

        [Fact]
        public void APressedHeadKeepsItsCostShownWhileHeldAgainSoonAfterARelease()
        {
            EnterTown();
            FightStage();
            Pump(() => Fight != null, "the fight");
            const string head = "oddpoints1/skillHeroHead(Clone)";
            // The cost display is the parent of the head's nuqiValue object; its scale is what a
            // press grows and a release shrinks.
            Transform cost = Host.Find(head).GetComponent<UISkillHeroHead>().nuqiValue.transform.parent;
            GameObject portrait = Host.Find(head + "/atlasPrefab0(Clone)");
            UICamera.Press(portrait);
            // Settle counts take 30 as about one second, so 3 is a short tap and 6 is about 0.2
            // seconds.
            Settle(3);
            UICamera.Release(portrait);
            Settle(6);   // 0.2 s: the shrink after the release is due at 0.5 s
            UICamera.Press(portrait);
            Settle(30);   // held for a second
            // After a second of holding, the cost must be at full scale, so the shrink queued by
            // the earlier release did not act on the new press.
            Assert.Equal(Vector3.one, cost.localScale);
            UICamera.Release(portrait);
        }

        [Fact]
        public void TheAutoButtonLetsTheHeroesCastByThemselves()
        {
            EnterTown();
            // The auto button shows from level 5 on a stage won with three stars.
            LocalCache.Gamer.Level = 5;
            ServerGamer.CoreData.Level = 5;
            // Stage 1 is recorded as won with three stars on both sides, which together with level
            // 5 makes the auto button show.
            ServerGamer.PvEData.CampaignHistoryList.Add(new CampaignHistory { CampaignID = 1, TotalTimes = 1, WinTimes = 1, StarLevel = 3 });
            LocalCache.Gamer.CampaignHistoryList.Add(new CampaignHistory { CampaignID = 1, TotalTimes = 1, WinTimes = 1, StarLevel = 3 });
            FightStage();
            Pump(() => Fight != null, "the fight");
            // Five fury covers a cast, so with auto on a hero can cast without a tap.
            Fight.GetFuryRecorder(model.GameSide.attacker).addFury(5);
            Tap("auto");
            Pump(() => Heroes.Any(h => h.GetRestCDTime() > 0), "a skill cast", 60);
            // The skill label must name the main skill of the first hero found with a running
            // cooldown.
            Assert.Equal(Heroes.First(h => h.GetRestCDTime() > 0).getMainSkill().mobSkill.Name, Label("UIArena/skillname"));
        }

        [Fact]
        public void PauseStopsTheFightsClockUntilResumed()
        {
            EnterTown();
            LocalCache.Gamer.Level = 5;   // the pause button shows from level 5
            ServerGamer.CoreData.Level = 5;
            FightStage();
            // The wave timer reads 89 once it is running; the pause is tapped at that point.
            Pump(() => Label("UIArena/time") == "89", "the wave's time running");
            Tap("stopUI");
            // The total HP of all units is taken at the pause, so any fighting during it would
            // show as a change.
            int hp = Fight.battleUnits.Sum(u => u.getHP());
            // About three seconds pass while paused, with the timer and HP unchanged.
            Settle(90);
            Assert.Equal("89", Label("UIArena/time"));
            Assert.Equal(hp, Fight.battleUnits.Sum(u => u.getHP()));
            Tap("stopUI");
            // Tapping the same button again resumes the fight, and the timer moves on to 88.
            Pump(() => Label("UIArena/time") == "88", "the time running again");
        }

        [Fact]
        public void GivingUpEndsTheFightAsLost()
        {
            EnterTown();
            FightStage();
            Pump(() => Fight != null, "the fight");
            // Giving up returns to the stage list and counts one attempt with no win on the
            // server.
            Tap("yieldUI");
            Pump(() => Application.loadedLevel == Scenes.FARM && Host.Find("1-1-1") != null, "back at the stages", 40);
            CampaignHistory history = ServerGamer.PvEData.CampaignHistoryList.Single(h => h.CampaignID == 1);
            Assert.Equal(1, history.TotalTimes);
            Assert.Equal(0, history.WinTimes);
        }

        [Fact]
        public void AFightThatLiftsTheGamerALevelShowsTheNoticesBackInTheVillage()
        {
            // The tutorial is skipped so that the village notices after the fight are not held
            // back by it.
            SkipTutorial();
            EnterTown();
            ServerGamer.CoreData.Level = 4;
            ServerGamer.CoreData.Exp = 995;  // 1-1-1 gives 10 exp: level 5 (the Elite stages' unlock) needs 1000
            FightStage();
            Pump(() => Host.Find("winDialog(Clone)") != null, "the win", 60);
            Tap("OKButton");
            // Either notice may come up first; the shop notice is closed when present so the
            // level-up one can show.
            Pump(() => Application.loadedLevel == Scenes.FARM && (Host.Find("PopShopMasterMenu") != null || Host.Find("PopMainLevelUpMenu") != null), "the village's notices", 40);
            if (Host.Find("PopShopMasterMenu") != null) Tap("PopShopMasterMenu/pos");  // the free shop's notice, queued first, goes first
            Pump(() => Host.Find("PopMainLevelUpMenu") != null, "the level-up notice");
            // The level label shows the old level and then the new one wrapped in a green colour
            // tag.
            Assert.Equal("4->[00ff00]5[-]", Label("PopMainLevelUpMenu/LabelLv"));
            Assert.Equal("5", Label("labelPlayerLv"));
            Settle(60);
            Tap("PopMainLevelUpMenu/buttonClose");
            Pump(() => Host.Find("PopMainLevelUpUnlockMenu") != null, "the unlock after the notice");
            // Closing the level-up notice opens the unlock pop-up, whose text is the name of
            // unlock source 2.
            Assert.Equal(DrasaNia.Framework.SourceCache<DeblockSource>.GetSource(2).Name, Label("PopMainLevelUpUnlockMenu/labelDesc"));
        }

        [Fact]
        public void ALostFightOffersAPaidReviveWhileGemsLastThenCountsTheAttempt()
        {
            EnterTown();
            // Heroes that cannot fight (not rookie-backed): the line-up is empty in the battle, which is lost at once.
            foreach (Hero hero in ServerGamer.PvEData.HeroList) hero.HeroID = 201;
            FightStage();
            // A lost fight offers the paid revive; with no revival coupon owned, there is no
            // coupon button.
            Pump(() => Host.Find("loseDialog(Clone)/rmbButton") != null, "the revive choice", 60);
            Assert.Null(Host.Find("loseDialog(Clone)/couponButton"));
            int gems = LocalCache.Gamer.RMB;
            // The client balance is set to 10 through a delta, so the paid revive is refused by
            // the client and the choice stays open.
            LocalCache.Gamer.ValueList.Change(GameValueType.RMB, 10 - gems);
            Tap("rmbButton");
            Pump(() => Host.Find("loseDialog(Clone)/rmbButton") != null, "the revive choice again");  // not enough gems
            Assert.True(Shown("元宝不足"));
            // The earlier balance is restored by the opposite delta before the second tap.
            LocalCache.Gamer.ValueList.Change(GameValueType.RMB, gems - 10);
            Tap("rmbButton");
            // Revived, lost again; the day's paid revive is used: no more choice.
            Pump(() => Host.Find("finalLoseDialog(Clone)") != null, "the final loss", 60);
            Tap("OKButton");
            Pump(() => Application.loadedLevel == Scenes.FARM && Host.Find("1-1-1") != null, "back at the stages");
            // One paid revive costs 50 gems; the attempt is still counted once without a win, and
            // the server records one daily revive.
            Assert.Equal(gems - 50, LocalCache.Gamer.RMB);
            CampaignHistory history = ServerGamer.PvEData.CampaignHistoryList.Single(h => h.CampaignID == 1);
            Assert.Equal(1, history.TotalTimes);
            Assert.Equal(0, history.WinTimes);
            Assert.Equal(1, ServerGamer.PvEData.DailyReviveTimes);
        }

        [Fact]
        public void ALostFightRevivesByARevivalCouponWhileTheCouponsLast()
        {
            EnterTown();
            foreach (Hero hero in ServerGamer.PvEData.HeroList) hero.HeroID = 201;  // an empty line-up: lost at once
            // One revival coupon is added to the server and to the client cache, in slot 91, so
            // that the lose dialog offers the coupon revive.
            ServerGamer.ItemData.ItemList.Add(new Item(GameServer.BattleService.RevivalCouponID, 1) { SlotKey = 91 });
            LocalCache.Gamer.ItemList.Add(new Item(GameServer.BattleService.RevivalCouponID, 1) { SlotKey = 91 });
            int gems = LocalCache.Gamer.RMB;
            FightStage();
            Pump(() => Host.Find("loseDialog(Clone)/couponButton") != null, "the coupon revive", 60);
            Tap("couponButton");
            // Revived, lost again: the one coupon is used, the paid revive is left.
            Pump(() => Host.Find("loseDialog(Clone)/rmbButton") != null, "the revive choice again", 60);
            // After the single coupon is used, only the paid revive is offered, and the test gives
            // up instead.
            Assert.Null(Host.Find("loseDialog(Clone)/couponButton"));
            Tap("GiveUpButton");
            Pump(() => Host.Find("finalLoseDialog(Clone)") != null, "the final loss");
            Tap("OKButton");
            Pump(() => Application.loadedLevel == Scenes.FARM && Host.Find("1-1-1") != null, "back at the stages");
            // The coupon is gone on both sides, the gems are unchanged and no paid revive is
            // counted, so the revive was paid only by the coupon.
            Assert.DoesNotContain(ServerGamer.ItemData.ItemList, i => i.ItemID == GameServer.BattleService.RevivalCouponID);
            Assert.Null(ItemHelper.getRevivalCoupon(LocalCache.Gamer));
            Assert.Equal(gems, LocalCache.Gamer.RMB);
            Assert.Equal(0, ServerGamer.PvEData.DailyReviveTimes);
        }

        /// <summary>Wins stage 1-1-1 (three stars) and waits for the stage list again.</summary>
        void WinFirstStage()
        {
            FightStage();
            Pump(() => Host.Find("winDialog(Clone)") != null, "the win", 60);
            Tap("OKButton");
            // The stage list is taken as back once stage 1-1-2 shows, which a three-star win on
            // 1-1-1 unlocks.
            Pump(() => Application.loadedLevel == Scenes.FARM && Host.Find("1-1-2") != null, "the stage list after the fight", 40);
        }

        [Fact]
        public void AWonStageCountsForTheQuestsOfThatStageAndOfAnyFight()
        {
            EnterTown();
            WinFirstStage();
            // The quest with source 1, tied to this stage, must be completed, and quest 101 must
            // have its first objective at status 1.
            Pump(() => ObjectiveHelper.HasCompleted(LocalCache.Gamer.QuestList.Single(q => q.SourceID == 1)), "the stage quest reached");
            Assert.Equal(1, LocalCache.Gamer.QuestList.Single(q => q.SourceID == 101).ObjectiveList[0].Status);
        }

        [Fact]
        public void TheDropListShowsWhatAStageCanDrop()
        {
            EnterTown();
            Tap("BattleButton");
            Tap("chapter1-1");
            Pump(() => Host.Find("1-1-1/objs6") != null, "the stage list");
            // The stage's objs6 child opens the drop list, which for 1-1-1 includes Hero 3.
            Tap("1-1-1/objs6");
            Pump(() => Shown("Hero 3"), "the drops");
            Tap("PopBattleDropMenu/buttonCenter");
            Settle();
            // The pop-up's centre button closes it.
            Assert.Null(Host.Find("PopBattleDropMenu"));
        }

        [Fact]
        public void ThreeStarsInAChapterOpenItsStarBox()
        {
            EnterTown();
            Tap("BattleButton");
            Tap("chapter1-1");
            Pump(() => Host.Find("btnBox") != null, "the stage list");
            Tap("btnBox");  // nothing won yet: the box's contents are shown
            Pump(() => Host.Find("rewardBoxControl(Clone)") != null, "the box preview");
            // Before any stage is won, reward 61 is not in the gamer's reward list.
            Assert.DoesNotContain(LocalCache.Gamer.RewardList, r => r.RewardID == 61);
            WinFirstStage();
            // Three stars on the chapter's stage grant reward 61, the star box, which is then
            // claimed through the same button.
            Pump(() => LocalCache.Gamer.RewardList.Any(r => r.RewardID == 61), "the star box reward");
            int money = GameValueHelper.Get(LocalCache.Gamer.ValueList, GameValueType.Money);
            Tap("btnBox");
            Pump(() => !LocalCache.Gamer.RewardList.Any(r => r.RewardID == 61), "the box opened");
            // The client-side money read before the claim is the baseline for the server's
            // balance, which must be 500 higher; the claim is also kept in the server's reward
            // history.
            Assert.Equal(money + 500, GameValueHelper.Get(ServerGamer.ValueList, GameValueType.Money));
            Assert.Contains(ServerGamer.ActivityData.RewardHistoryList, h => h.RewardID == 61);
        }

        /// <summary>The stages won with three stars and three rush coupons, on both sides; the chapter's stages shown.</summary>
        static void WonWithThreeStarsAndThreeCoupons(params int[] campaigns)
        {
            // Each listed campaign is added to both the server's history and the client's, as won
            // once with three stars.
            foreach (int id in campaigns)
            {
                ServerGamer.PvEData.CampaignHistoryList.Add(new CampaignHistory { CampaignID = id, TotalTimes = 1, WinTimes = 1, StarLevel = 3 });
                LocalCache.Gamer.CampaignHistoryList.Add(new CampaignHistory { CampaignID = id, TotalTimes = 1, WinTimes = 1, StarLevel = 3 });
            }
            // Three of item 551 go into slot 90 on both sides; these are what each sweep uses up.
            ServerGamer.ItemData.ItemList.Add(new Item(551, 3) { SlotKey = 90 });
            LocalCache.Gamer.ItemList.Add(new Item(551, 3) { SlotKey = 90 });
            Tap("BattleButton");
            Pump(() => Host.Find("chapter1-1") != null, "the chapter map");
            Tap("chapter1-1");
            // The chapter is taken as shown once stage 1-1-1's sweep button is present.
            Pump(() => Host.Find("1-1-1/objs5") != null, "the sweep button");
        }

        [Fact]
        public void ASweepOfAThreeStarStageUsesCouponsAndGivesTheRewards()
        {
            EnterTown();
            WonWithThreeStarsAndThreeCoupons(1);
            int energy = LocalCache.Gamer.Energy;
            Tap("1-1-1/objs5");
            Pump(() => Host.Find("PopBattleRushMenu") != null, "the sweep panel");
            Tap("RushOnce");
            // The sweep result shows the stage's 10 exp and costs the same 6 energy as a fought
            // win.
            Pump(() => Label("PopBattleRushResultMenu/expLabel") == "10", "the sweep result");
            Assert.Equal(energy - 6, LocalCache.Gamer.Energy);
            // One sweep uses one of the three items on both sides, leaving 2, and the attempt
            // count goes from the seeded 1 to 2.
            Assert.Equal(2, ServerGamer.ItemData.ItemList.Single(i => i.ItemID == 551).Number);
            Assert.Equal(2, LocalCache.Gamer.ItemList.Single(i => i.ItemID == 551).Number);
            Assert.Equal(2, ServerGamer.PvEData.CampaignHistoryList.Single(h => h.CampaignID == 1).TotalTimes);
        }

        [Fact]
        public void AfterASweepTheNextStagesDropsShowOnlyItsOwnDrops()
        {
            EnterTown();
            // Stages 1 and 2 are both seeded, so 1-1-2's drop button is open after the sweep of
            // 1-1-1.
            WonWithThreeStarsAndThreeCoupons(1, 2);
            Tap("1-1-1/objs5");
            Pump(() => Host.Find("PopBattleRushMenu") != null, "the sweep panel");
            Tap("RushOnce");
            Pump(() => Label("PopBattleRushResultMenu/expLabel") == "10", "the sweep result");
            Tap("PopBattleRushResultMenu/buttonCenter");
            Settle();
            Tap("1-1-2/objs6");
            Pump(() => Host.Find("PopBattleDropMenu") != null, "the drops");
            var menu = Host.Find("PopBattleDropMenu").GetComponent<PopBattleDropMenu>();
            // The drop list's hero components fill in after the pop-up opens, so the check waits
            // for them.
            Pump(() => menu.heroUIList.heroComs.Any(), "the drops' heroes");
            // 1-1-2 drops Hero 3 and a Hero 1 fragment: two hero heads, and none of them an item cell of the sweep's result.
            Assert.Equal(new[] { "Hero 3", "Hero 1" }, menu.heroUIList.heroComs.Select(h => h.getHero().Hero.Data.Name));
            // None of the hero heads carries an equipment item component, so no sweep result cell
            // is left in the list.
            Assert.All(menu.heroUIList.heroComs, h => Assert.Null(h.GetComponent<EquipItemComponent>()));
        }

        [Fact]
        public void AnEliteStageUsedUpIsResetForGemsWhileTheVipLevelAllows()
        {
            EnterTown();
            // Level 5, VIP 1 (one reset a day), stages 1-3 won, the Elite stage 2-1-1 (3 a day) used up; on both sides.
            LocalCache.Gamer.Level = 5;
            LocalCache.Gamer.VIPData.Level = 1;
            ServerGamer.CoreData.Level = 5;
            ServerGamer.VIPData.Level = 1;
            foreach (int id in new[] { 1, 2, 3, 11 })
            {
                // Only campaign 11, the Elite stage, gets 3 daily attempts used; the others stay
                // at 0.
                int daily = id == 11 ? 3 : 0;
                ServerGamer.PvEData.CampaignHistoryList.Add(new CampaignHistory { CampaignID = id, WinTimes = 1, StarLevel = 3, DailyTimes = daily });
                LocalCache.Gamer.CampaignHistoryList.Add(new CampaignHistory { CampaignID = id, WinTimes = 1, StarLevel = 3, DailyTimes = daily });
            }
            int gems = LocalCache.Gamer.RMB;
            Tap("BattleButton");
            Pump(() => Host.Find("chapterElite2") != null, "the Elite chapter");
            Tap("chapterElite2");
            Pump(() => Host.Find("2-1-1/objs20") != null, "the reset button");
            // The stage's attempts label reads 0 while used up, and 3 after the reset.
            Assert.Equal("0", Label("2-1-1/objs3"));
            Tap("2-1-1/objs20");
            Pump(() => Host.Find("buttonUse") != null, "the price");
            Tap("buttonUse");
            Pump(() => Label("2-1-1/objs3") == "3", "the attempts back");
            // The reset costs 50 gems and records one daily reset on the server.
            Assert.Equal(gems - 50, LocalCache.Gamer.RMB);
            Assert.Equal(1, ServerGamer.PvEData.CampaignHistoryList.Single(h => h.CampaignID == 11).DailyResetTimes);
            // The day's reset is used: a second one is refused.
            ServerGamer.PvEData.CampaignHistoryList.Single(h => h.CampaignID == 11).DailyTimes = 3;
            LocalCache.Gamer.CampaignHistoryList.Single(h => h.CampaignID == 11).DailyTimes = 3;
            Tap("CloseButton");
            Tap("chapterElite2");
            Pump(() => Host.Find("2-1-1/objs20") != null, "the reset button");
            Tap("2-1-1/objs20");
            // The second reset is refused with the limit text, and the gem balance stays the same.
            Pump(() => Shown(model.TxtConstants.TXT_RESETMAX), "the limit reached");
            Assert.Equal(gems - 50, LocalCache.Gamer.RMB);
        }

        [Fact]
        public void ATimeLimitedStageOpenTodayIsFoughtUntilItsDailyAttemptsAreUsed()
        {
            EnterTown();
            // The weekend stage opens on Saturdays and Sundays only, the daily one every day.
            bool weekend = System.DateTime.Today.DayOfWeek == System.DayOfWeek.Saturday || System.DateTime.Today.DayOfWeek == System.DayOfWeek.Sunday;
            string daily = weekend ? "btnCampaign1" : "btnCampaign0";
            Tap("ChallengeButton");
            Pump(() => Label("labelName") == (weekend ? "Weekend Stage" : "Daily Stage"), "today's time-limited stages");
            // btnCampaign1 exists only on weekend days.
            Assert.Equal(weekend, Host.Find("btnCampaign1") != null);
            Tap(daily);
            Pump(() => Host.Find("goButton") != null, "the line-up");
            Tap("goButton");
            Pump(() => Host.Find("winDialog(Clone)") != null, "the win", 60);
            Tap("OKButton");
            Pump(() => Application.loadedLevel == Scenes.FARM && Host.Find(daily) != null, "back at the time-limited stages", 40);
            // The attempt is recorded under campaign 22, one daily attempt.
            Assert.Equal(1, ServerGamer.PvEData.CampaignHistoryList.Single(h => h.CampaignID == 22).DailyTimes);
            Tap(daily);
            // A second tap is refused with the no-attempts text and no line-up opens, so the stage
            // has one attempt a day.
            Pump(() => Shown(model.TxtConstants.TXT_NOTENOUGHBATTLETIMES), "no attempts left");
            Assert.Null(Host.Find("goButton"));
        }

        [Fact]
        public void ABattleCutShortIsResumedAtTheNextStart()
        {
            EnterTown();
            FightStage();
            Pump(() => Fight != null, "the fight");
            // The program ends mid-fight; the next start on this device goes back into the battle.
            CYMEZO.Client.GameClient.Instance().Disconnect();
            // The client is started again and logs in with the same role; the unfinished battle
            // reopens in the ARENA scene and can be won.
            StartProgram();
            Tap("LoginButton");
            Pump(() => Host.Find("listItem(Clone)") != null, "the role list");
            Tap("listItem(Clone)");
            Pump(() => Application.loadedLevel == Scenes.ARENA, "the battle again");
            Pump(() => Host.Find("winDialog(Clone)") != null, "the win", 60);
            Tap("OKButton");
            Pump(() => Application.loadedLevel == Scenes.FARM, "the village");
            // The resumed win counts once on the server.
            Assert.Equal(1, ServerGamer.PvEData.CampaignHistoryList.Single(h => h.CampaignID == 1).WinTimes);
            // Taken by the server: the next start goes to the village.
            CYMEZO.Client.GameClient.Instance().Disconnect();
            StartProgram();
            Tap("LoginButton");
            Pump(() => Host.Find("listItem(Clone)") != null, "the role list");
            Tap("listItem(Clone)");
            // The village is taken as reached once the user name label is filled in.
            Pump(() => Application.loadedLevel == Scenes.FARM && Label("labelUserName") != string.Empty, "the village");
        }
    }
}
