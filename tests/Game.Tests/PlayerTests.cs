/*
 * Drives the village and player pop-ups by tapping buttons and waiting, then checks both the
 * screen labels and the server's gamer record. To set up a state without playing to it, a test
 * either edits the server gamer and asks the client to fetch it again (OnServer), or pushes the
 * messages the game itself would send (Gain). Most tests start with EnterTown. Before each next
 * tap they wait with Pump until a named object or label appears. Settle follows actions whose
 * outcome is a refusal or an unchanged value, where no new object shows up to wait for. Gem and
 * money amounts are checked as offsets from StartGems and StartMoney.
 */
using System;
using System.Linq;
using COTK.Controllers;
using DrasaNia.Framework;
using CYMEZO.Game;
using GameServer;
using model;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Village resources and player screens: energy timing and purchase, money purchase,
    /// hero slots, the level-up, unlock and VIP pop-ups, the profile, rename, settings and log out,
    /// from the village's buttons to the server stand-in and back to the screen.
    /// </summary>
    [Collection("Engine")]
    public class PlayerTests : Play
    {
        /// <summary>Changes the gamer on the server, then lets the client fetch it again (RefreshGamerInfo).</summary>
        private static void OnServer(Action<Gamer> change)
        {
            // Every server edit and server read in this class happens under the Game.World lock,
            // the same object each helper and test locks around ServerGamer.
            lock (Game.World)
            {
                change(ServerGamer);
            }
            // The wait below ends only when LocalCache.Gamer is a different object from this one.
            // If a refresh changed the old object in place, the wait would not end.
            LocalGamer before = LocalCache.Gamer;
            DataSender.RefreshGamerInfo();
            Pump(() => LocalCache.Gamer != before, "the gamer's data again");
            // A few more settling frames pass after the new record arrives and before the caller
            // taps or reads labels.
            Settle(5);
        }

        /// <summary>Taps a button of the message box that shows text.</summary>
        private static void TapInBox(string text, string button)
        {
            // Picks the last active message box whose labels include exactly this text, so an
            // inactive box or one with other text is not tapped. Last throws when nothing matches,
            // which fails the test.
            UIGeneralMsgBox box = Host.AllRoots.SelectMany(r => r.GetComponentsInChildren<UIGeneralMsgBox>())
                .Last(b => b.gameObject.activeInHierarchy && b.GetComponentsInChildren<UILabel>().Any(l => l.text == text));
            // The button is found by its child name under the box. In the guild tests buttonLeft
            // is the one that confirms the quit.
            UICamera.Tap(box.transform.Find(button).gameObject);
            // One frame lets the tap's handler run before the caller goes on.
            Host.Frame();
        }

        /// <summary>
        /// Later taps use paths under PopMainPlayerInfoMenu, so they need this menu to exist first.
        /// </summary>
        private static void OpenProfile()
        {
            Tap("PlayerInfoButton");
            Pump(() => Host.Find("PopMainPlayerInfoMenu") != null, "the profile");
        }

        /// <summary>
        /// Needs the profile to be open, because the rename button is looked up under
        /// PopMainPlayerInfoMenu. It confirms without waiting: callers wait for the outcome
        /// themselves, which is a new name label, a price pop-up or a refusal message.
        /// </summary>
        private static void Rename(string name)
        {
            Tap("PopMainPlayerInfoMenu/buttonNickName");
            Pump(() => Host.Find("PopMainNickNameMenu") != null, "the rename");
            Type("PopMainNickNameMenu/InputName", name);
            Tap("PopMainNickNameMenu/buttonConfirm");
        }

        /// <summary>The server gives the gamer exp (VIP exp when vip) and pushes the news.</summary>
        private static void Gain(int exp, bool vip = false)
        {
            lock (Game.World)
            {
                Gamer g = ServerGamer;
                // Exp gain can produce several messages, and all of them are pushed in order. VIP
                // exp produces one, wrapped in an array so both cases share the loop.
                foreach (Message msg in vip ? new[] { PlayerService.GainVIPExp(g, exp) } : PlayerService.GainExp(g, exp).ToArray())
                    Game.Push(g, msg);
            }
        }

        /// <summary>
        /// Server-side gem count, used to confirm that a payment or refusal also holds on the
        /// server and not only in the client's labels.
        /// </summary>
        private static int ServerGems
        {
            get { lock (Game.World) return PlayerService.Gems(ServerGamer); }
        }

        [Fact]
        public void ANewGamerStartsAtTheServersStartLevelWithItsFullEnergy()
        {
            // Set before EnterTown so the new gamer is created at level 5. The expected energy and
            // exp come from the client's Calculation tables for that same level.
            Game.World.StartLevel = 5;
            EnterTown();
            Assert.Equal("5", Label("labelPlayerLv"));
            Assert.Equal(Calculation.Instance().GetMaxEnergy(5), LocalCache.Gamer.Energy);
            Assert.Equal(Calculation.Instance().GetLevelExp(5, ExpType.Gamer), LocalCache.Gamer.Exp);  // the player screen's "0/500"
        }

        [Fact]
        public void EnergyBarShowsTodaysPurchasesAndWhenEnergyComesBack()
        {
            EnterTown();
            lock (Game.World)
            {
                // Ten energy and a restore time already in the past, so one point is due. The
                // bar's 11/61 shows 61 as the starting max.
                ServerGamer.PvEData.Energy = 10;
                ServerGamer.PvEData.NextEnergyRestoreTime = DateTime.Now.AddSeconds(-1);
            }
            // The restored point appears only after DataSender.Tick. The label wait that follows
            // confirms it arrived.
            DataSender.Tick();
            Pump(() => Label("labelPhysicalPower") == "11/61", "one point of energy back");

            Tap("PhySliderButton");
            Pump(() => Host.Find("PopMainPhyMenu") != null, "the energy timing");
            // Once the point has come back, the next restore time is in the future. The "0/2"
            // label means no purchases yet out of the two allowed each day.
            DateTime next = LocalCache.Gamer.NextEnergyRestoreTime;
            Assert.True(next > DateTime.Now);
            Assert.Equal("0/2", Label("PopMainPhyMenu/LabelBuyTimes"));
            Assert.Equal(next.ToShortTimeString(), Label("PopMainPhyMenu/LabelNext"));
            // 50 points missing: the first comes back at next, the last 49 intervals later.
            Assert.Equal(next.AddSeconds(49 * GlobalVar.EnergyRestoreDuration).ToShortTimeString(), Label("PopMainPhyMenu/LabelFull"));
        }

        [Fact]
        public void BuyingEnergyPaysGemsAndFillsTheBar()
        {
            EnterTown();
            Tap("EnergyPlusButton");
            Pump(() => Host.Find("PopMainBuyEnergy") != null, "the energy purchase");
            // The first energy purchase of the day costs 50 gems.
            Assert.Equal("50", Label("PopMainBuyEnergy/LabelCost"));
            Tap("PopMainBuyEnergy/buttonUse");
            Pump(() => Label("labelGem") == (StartGems - 50).ToString(), "the gems paid");

            // Bought energy may exceed the max: 61 plus the 60 bought gives 121 over 61, shown
            // inside a color tag.
            Pump(() => Label("labelPhysicalPower") == "[00ff00]121[-]/61", "the energy bought");
            Assert.Equal(StartGems - 50, ServerGems);
            // The purchase is confirmed on both sides: gems on the server and the day's purchase
            // count on the client.
            Assert.Equal(1, LocalCache.Gamer.DailyBuyEnergyTimes);
        }

        [Fact]
        public void EnergyIsNotBoughtWithoutGemsAndTodaysLastPurchaseOffersVip()
        {
            EnterTown();
            // Change adds a delta, so 49 - StartGems leaves exactly 49 gems, one short of the 50
            // price.
            OnServer(g => g.ValueList.Change(GameValueType.RMB, 49 - StartGems));
            Tap("EnergyPlusButton");
            Pump(() => Host.Find("PopMainBuyEnergy") != null, "the energy purchase");
            Tap("PopMainBuyEnergy/buttonUse");
            Settle();
            // The refusal shows the gem shortage message, and energy stays at the full 61.
            Assert.True(Shown(LanguageCache.Get("RMB") + TxtConstants.TXT_NOT_ENGOUGH_RESOURCE));
            Assert.Equal(61, LocalCache.Gamer.Energy);

            // With two purchases already made today, the allowance is used up. The pop-up then
            // offers the VIP button instead of the use button, and the server's energy stays
            // unchanged.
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
            // One money purchase costs 10 gems and gives 10500 money. Afterwards 9 of the day's 10
            // purchases are left.
            Assert.Equal("10", Label("PopMainBuyMoney/LabelCost"));
            Tap("PopMainBuyMoney/buttonUse");
            Pump(() => Label("labelSilver") == (StartMoney + 10500).ToString(), "the money bought");
            Assert.Equal((StartGems - 10).ToString(), Label("labelGem"));
            Assert.Equal("9", Label("PopMainBuyMoney/LabelTodayNum"));

            // The chain buys all nine remaining purchases at once. Ten purchases give 10 × 10500
            // money, and gems fall by 325 in total, so the nine chained purchases cost 315
            // together.
            Tap("PopMainBuyMoney/buttonChain");
            Pump(() => Label("labelSilver") == (StartMoney + 10 * 10500).ToString(), "the chain bought");
            Assert.Equal((StartGems - 325).ToString(), Label("labelGem"));
            Assert.Equal(StartGems - 325, ServerGems);
            Assert.Equal("0", Label("PopMainBuyMoney/LabelTodayNum"));
            // The gain notice shows the amount of a single purchase, 10500.
            Assert.True(Shown(TxtConstants.TXT_GET + LanguageCache.Get("Money") + " [f1e405]+10500[-]"));
        }

        [Fact]
        public void AChainTheGemsDoNotCoverBuysNothing()
        {
            EnterTown();
            // 100 gems cover a single purchase at 10 but not a whole chain of ten at 325. The
            // chain is refused as a whole, so money and the day's count stay untouched.
            OnServer(g => g.ValueList.Change(GameValueType.RMB, 100 - StartGems));
            Tap("BuyMoneyButton");
            Pump(() => Host.Find("PopMainBuyMoney") != null, "the money purchase");
            Tap("PopMainBuyMoney/buttonChain");
            Settle();

            Assert.True(Shown(LanguageCache.Get("RMB") + TxtConstants.TXT_NOT_ENGOUGH_RESOURCE));
            lock (Game.World) Assert.Equal(StartMoney, GameValueHelper.Get(ServerGamer.ValueList, GameValueType.Money));
            Assert.Equal(0, LocalCache.Gamer.DailyBuyMoneyTimes);
        }

        [Fact]
        public void ABagFullOfHeroesOffersRoomForGems()
        {
            EnterTown();
            // Setting the slot cap equal to the hero count fills the bag.
            // checkHaveEnoughHeroRoom(0) then returns false and opens the full-bag pop-up.
            OnServer(g => g.PvEData.MaxHeroSlotNumber = g.PvEData.HeroList.Count);
            Assert.False(CYMEZO.UIData.UIDataManager.getInstance().getMainMenu().checkHaveEnoughHeroRoom(0));
            Pump(() => Host.Find("PopMainHeroFullMenu") != null, "the full bag");
            Assert.Equal("0", Label("PopMainHeroFullMenu/labelKeyNum"));
            Tap("PopMainHeroFullMenu/buttonBuyRoom");
            Pump(() => Host.Find("PopMainResourceBuy") != null, "the price of the room");
            // A room purchase costs 50 gems.
            Assert.Equal("50", Label("PopMainResourceBuy/LabelCost"));
            Tap("PopMainResourceBuy/buttonUse");

            Pump(() => Label("labelGem") == (StartGems - 50).ToString(), "the gems paid");
            // The gamer starts with three heroes, which was the cap set above. One purchase raises
            // the cap by HeroSlotsBought, on the client and on the server, and the room check then
            // passes.
            Assert.Equal(3 + PlayerService.HeroSlotsBought, LocalCache.Gamer.MaxHeroSlotNumber);
            lock (Game.World) Assert.Equal(3 + PlayerService.HeroSlotsBought, ServerGamer.PvEData.MaxHeroSlotNumber);
            Assert.True(CYMEZO.UIData.UIDataManager.getInstance().getMainMenu().checkHaveEnoughHeroRoom(0));
        }

        [Fact]
        public void RoomIsNotBoughtPastTheVipCapNorWithoutGems()
        {
            EnterTown();
            OnServer(g =>
            {
                // Fills the bag with copies of the first hero up to 50 and sets the cap to 50. At
                // that cap, buying room is refused with TXT_SLOTVIPMAX and no price pop-up
                // appears.
                while (g.PvEData.HeroList.Count < 50)
                    g.PvEData.HeroList.Add(new Hero { UniqueID = Guid.NewGuid(), HeroID = g.PvEData.HeroList[0].HeroID, Level = 1 });
                g.PvEData.MaxHeroSlotNumber = 50;
            });
            CYMEZO.UIData.UIDataManager.getInstance().getMainMenu().checkHaveEnoughHeroRoom(0);
            Pump(() => Host.Find("PopMainHeroFullMenu") != null, "the full bag");
            Tap("PopMainHeroFullMenu/buttonBuyRoom");
            Settle();
            Assert.True(Shown(TxtConstants.TXT_SLOTVIPMAX));
            Assert.Null(Host.Find("PopMainResourceBuy"));

            // A cap of 45 is below the limit, but 49 gems are one short of the 50 price.
            OnServer(g => { g.PvEData.MaxHeroSlotNumber = 45; g.ValueList.Change(GameValueType.RMB, 49 - StartGems); });
            // The farm manager's buy-room handler is called directly with a null argument. The
            // price pop-up still appears from it.
            UnityEngine.Object.FindObjectOfType<FarmUIManager>().onBuyHeroRoomClick(null);
            Pump(() => Host.Find("PopMainResourceBuy") != null, "the price of the room");
            Tap("PopMainResourceBuy/buttonUse");
            Settle();
            Assert.True(Shown(LanguageCache.Get("RMB") + TxtConstants.TXT_NOT_ENGOUGH_RESOURCE));
            // The refused payment leaves the server cap at 45.
            lock (Game.World) Assert.Equal(45, ServerGamer.PvEData.MaxHeroSlotNumber);
        }

        [Fact]
        public void ProfileShowsTheGamersNameCodeLevelAndGuild()
        {
            EnterTown();
            OpenProfile();

            Assert.Equal(LocalCache.Gamer.Name, Label("PopMainPlayerInfoMenu/LabelNickName"));
            Assert.Equal(LocalCache.Gamer.Code, Label("PopMainPlayerInfoMenu/LabelID"));
            // A new gamer is level 1 with 0 of 100 exp and has no guild, so the quit-guild button
            // is absent.
            Assert.Equal("1", Label("PopMainPlayerInfoMenu/LabelLv"));
            Assert.Equal("0/100", Label("PopMainPlayerInfoMenu/LabelExp"));
            Assert.Equal(TxtConstants.TXT_NULL, Label("PopMainPlayerInfoMenu/LabelGuild"));
            Assert.Null(Host.Find("PopMainPlayerInfoMenu/btnQuitGuild"));
        }

        [Fact]
        public void LeavingTheGuildFromTheProfileClearsIt()
        {
            EnterTown();
            // A member with the Normal title may leave. buttonLeft confirms the quit warning, and
            // the label falls back to TXT_NULL once the server has cleared the guild.
            OnServer(g => g.GuildData = new GamerGuildData { GuildID = Guid.NewGuid(), GuildName = "Guild1", GuildTitle = Title.Normal });
            OpenProfile();
            Assert.Equal("Guild1", Label("PopMainPlayerInfoMenu/LabelGuild"));
            Tap("PopMainPlayerInfoMenu/btnQuitGuild");
            TapInBox(LanguageCache.Get("TXT_GUILD_WARNING_QUIT"), "buttonLeft");

            Pump(() => Label("PopMainPlayerInfoMenu/LabelGuild") == TxtConstants.TXT_NULL, "the guild left");
            Assert.Null(Host.Find("PopMainPlayerInfoMenu/btnQuitGuild"));
            lock (Game.World) Assert.False(ServerGamer.GuildData.HasGuild);
        }

        [Fact]
        public void TheGuildLeaderCannotLeave()
        {
            EnterTown();
            Guid guild = Guid.NewGuid();
            // With the Leader title the quit is refused with the leader exception text, and the
            // guild stays on both sides.
            OnServer(g => g.GuildData = new GamerGuildData { GuildID = guild, GuildName = "Guild1", GuildTitle = Title.Leader });
            OpenProfile();
            Tap("PopMainPlayerInfoMenu/btnQuitGuild");
            TapInBox(LanguageCache.Get("TXT_GUILD_WARNING_QUIT"), "buttonLeft");
            Pump(() => Shown(LanguageCache.Get("Exception_GuildGamerIsLeader")), "the refusal");

            Assert.Equal("Guild1", Label("PopMainPlayerInfoMenu/LabelGuild"));
            lock (Game.World) Assert.Equal(guild, ServerGamer.GuildData.GuildID);
        }

        [Fact]
        public void RenamingIsFreeOnceThenAsksForItsGems()
        {
            EnterTown();
            OpenProfile();
            Tap("PopMainPlayerInfoMenu/buttonNickName");
            Pump(() => Host.Find("PopMainNickNameMenu") != null, "the rename");
            // The rename dialog opens with a random name that starts with one of the FIRSTNAME
            // entries.
            string random = Host.Find("PopMainNickNameMenu/InputName").GetComponent<UIInput>().value;
            Assert.Contains(utils.FirstNameConstants.FIRSTNAME, f => random.StartsWith(f));
            Tap("PopMainNickNameMenu/buttonClose");

            // Names built from a Guid differ on every run. A name already held by another gamer is
            // refused, as the next test shows.
            string first = "n" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Rename(first);
            Pump(() => Label("labelUserName") == first, "the new name");
            Assert.Equal(first, Label("PopMainPlayerInfoMenu/LabelNickName"));
            // The first rename is free, so gems are unchanged.
            Assert.Equal(StartGems.ToString(), Label("labelGem"));

            string second = "m" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Rename(second);
            // The second rename first shows its price, CostGamerChangeName, and the name changes
            // only after that price is paid.
            Pump(() => Host.Find("PopMainResourceBuy") != null, "the price of the name");
            Assert.Equal(GlobalVar.CostGamerChangeName.ToString(), Label("PopMainResourceBuy/LabelCost"));
            Tap("PopMainResourceBuy/buttonUse");
            Pump(() => Label("labelUserName") == second, "the paid name");
            Assert.Equal((StartGems - GlobalVar.CostGamerChangeName).ToString(), Label("labelGem"));
            lock (Game.World) Assert.Equal(second, ServerGamer.Name);
        }

        [Fact]
        public void ANameThatIsWrongOrTakenIsRefused()
        {
            EnterTown();
            // The first gamer's name is kept. After a restart a second gamer is registered, so
            // that name now belongs to someone else.
            string before = Label("labelUserName");
            StartProgram();
            RegisterAndEnterTown("q" + Guid.NewGuid().ToString("N").Substring(0, 9));
            string mine = Label("labelUserName");
            OpenProfile();

            // Spaces and punctuation give the sensitive-name error, and a single letter gives the
            // length error. The taken name's refusal is awaited with Pump rather than checked
            // after Settle.
            Rename("a b!");
            Settle();
            Assert.True(Shown(LanguageCache.Get("TXT_ERROR_NAMESENSITIVEH")));
            Rename("a");
            Settle();
            Assert.True(Shown(LanguageCache.Get("TXT_ERROR_NAMELENGTH")));
            Rename(before);
            Pump(() => Shown(LanguageCache.Get("Exception_CreateGamerGamerNameExists")), "the taken name");
            Assert.Equal(mine, Label("labelUserName"));
            // Refused names do not use up the free rename.
            lock (Game.World) Assert.Equal(0, ServerGamer.ExtraData.ModifyNameTimes);
        }

        [Fact]
        public void LevelUpNoticeShowsBeforeAndAfterAndTheUnlockQueuesBehindIt()
        {
            SkipTutorial();
            EnterTown();
            // 1000 exp takes a level-1 gamer to level 5. Energy becomes 61 + 62 + 63 + 64 + 65 =
            // 315, which is the starting 61 plus the new max of each level gained, while the max
            // rises from 61 to 65.
            Gain(1000);
            Pump(() => Host.Find("PopMainLevelUpMenu") != null, "the level-up notice");

            Assert.Equal("5", Label("labelPlayerLv"));
            Assert.Equal("1->[00ff00]5[-]", Label("PopMainLevelUpMenu/LabelLv"));
            Assert.Equal("61->[00ff00]" + (61 + 62 + 63 + 64 + 65) + "[-]", Label("PopMainLevelUpMenu/LabelEnergy"));
            Assert.Equal("61->[00ff00]65[-]", Label("PopMainLevelUpMenu/LabelMaxEnergy"));
            // The unlock notice is queued behind the level-up notice and appears only after that
            // notice is closed.
            Assert.Null(Host.Find("PopMainLevelUpUnlockMenu"));
            Settle(60);
            Tap("PopMainLevelUpMenu/buttonClose");
            Pump(() => Host.Find("PopMainLevelUpUnlockMenu") != null, "the unlock after the notice");
            // The unlock shown is DeblockSource entry 2.
            Assert.Equal(SourceCache<DeblockSource>.GetSource(2).Name, Label("PopMainLevelUpUnlockMenu/labelDesc"));
        }

        [Fact]
        public void UnlockNoticeLeadsToTheFeatureUnlocked()
        {
            SkipTutorial();
            EnterTown();
            // 4500 exp reaches the level whose unlock notice has a forward button to the arena.
            Gain(4500);
            Pump(() => Host.Find("PopMainLevelUpMenu") != null, "the level-up notice");
            Settle(60);
            Tap("PopMainLevelUpMenu/buttonClose");
            Pump(() => Host.Find("PopMainLevelUpUnlockMenu/btnForward") != null, "the arena unlock");
            Settle(60);
            Tap("PopMainLevelUpUnlockMenu/btnForward");

            Pump(() => Host.Find("arenaMenuControl(Clone)") != null, "the arena");
            // Going forward opens the arena and closes the unlock notice.
            Assert.Null(Host.Find("PopMainLevelUpUnlockMenu"));
        }

        [Fact]
        public void VipLevelUpNoticeLeadsToTheVipPage()
        {
            EnterTown();
            // 60 VIP exp lifts the gamer to VIP 1. The notice's forward button leads to the charge
            // shop.
            Gain(60, true);
            Pump(() => Host.Find("PopMainVipUpMenu") != null, "the VIP notice");

            Assert.Equal("1", Label("PopMainVipUpMenu/LabelLv"));
            Pump(() => Label("VipLevel") == "VIP1", "the village's VIP level");
            Settle(90);
            Tap("PopMainVipUpMenu/btnForward");
            Pump(() => Host.Find("PopShopChargeControl(Clone)") != null, "the VIP page");
        }

        private static void OpenSettings()
        {
            Tap("ConfigButton");
            Pump(() => Host.Find("PopMainSettingMenu") != null, "the settings");
        }

        [Fact]
        public void SoundAndMusicSwitchOffAndStayOffOnTheNextStart()
        {
            EnterTown();
            OpenSettings();
            // Which button is active is read from position: while sound is on, the off button sits
            // at the origin, and after switching the on button takes that place.
            Assert.Equal(Vector3.zero, Host.Find("PopMainSettingMenu/objButtonSoundOff").transform.localPosition);
            Tap("PopMainSettingMenu/objButtonSoundOff");
            Tap("PopMainSettingMenu/objButtonMusicOff");

            Assert.True(utils.AudioManager.getInstance().isMute(true));
            Assert.True(utils.AudioManager.getInstance().isMute(false));
            Assert.Equal(Vector3.zero, Host.Find("PopMainSettingMenu/objButtonSoundOn").transform.localPosition);
            // The sound choice is stored under MenuData.SOUNDON, so both mutes are still set after
            // StartProgram.
            Assert.Equal("off", utils.PersistFileUtils.loadFile(MenuData.SOUNDON));
            StartProgram();
            Assert.True(utils.AudioManager.getInstance().isMute(true));
            Assert.True(utils.AudioManager.getInstance().isMute(false));
            OpenSettingsAfterLogin();
            Tap("PopMainSettingMenu/objButtonSoundOn");
            Assert.False(utils.AudioManager.getInstance().isMute(true));
            // Switching sound back on stores "true".
            Assert.Equal("true", utils.PersistFileUtils.loadFile(MenuData.SOUNDON));
        }

        /// <summary>
        /// After StartProgram or a log out the client is on the login screen. This logs in the
        /// existing role, waits for the farm scene with a name shown, then opens the settings.
        /// </summary>
        private static void OpenSettingsAfterLogin()
        {
            Tap("LoginButton");
            Pump(() => Host.Find("listItem(Clone)") != null, "role list");
            Tap("listItem(Clone)");
            Pump(() => Application.loadedLevel == Scenes.FARM && Label("labelUserName") != string.Empty, "the town");
            OpenSettings();
        }

        [Fact]
        public void LoggingOutLeadsBackToTheLoginAndInAgain()
        {
            EnterTown();
            string name = Label("labelUserName");
            OpenSettings();
            Assert.Equal(TxtConstants.TXT_LOGOUT, Label("PopMainSettingMenu/objButtonLogout"));
            Tap("PopMainSettingMenu/objButtonLogout");
            Pump(() => Application.loadedLevel == Scenes.LOGIN && Host.Find("LoginButton") != null, "the login screen");
            // Logging out leaves no main UI open.
            Assert.True(MainUIManager.getInstence().isNothingOpened());

            OpenSettingsAfterLogin();
            // Logging back in returns the same gamer.
            Assert.Equal(name, Label("labelUserName"));
        }

        [Fact]
        public void FaqListsItsQuestionsAndTheLinksOpenTheirPages()
        {
            EnterTown();
            OpenSettings();
            Tap("PopMainSettingMenu/buttonFAQ");
            Pump(() => Host.Find("PopMainFaqMenu/listRoot/listItem(Clone)") != null, "the questions");
            // FAQ_TOTAL gives the number of questions. Each i from 1 to that number has a
            // FAQ_TITLE_i and a FAQ_CONTENT_i key, and the list has exactly that many rows.
            int total = int.Parse(LanguageCache.Get("FAQ_TOTAL"));
            Assert.Equal(total, Host.Find("PopMainFaqMenu/listRoot").transform.childCount);
            for (int i = 1; i <= total; i++)
            {
                Assert.True(Shown(LanguageCache.Get("FAQ_TITLE_" + i)));
                Assert.True(Shown(LanguageCache.Get("FAQ_CONTENT_" + i)));
            }
            Tap("PopMainFaqMenu/buttonClose");
            Tap("PopMainSettingMenu/buttonAbout");
            Pump(() => Host.Find("PopMainAboutMenu") != null, "the about page");
            Tap("PopMainAboutMenu/buttonClose");
            Pump(() => Host.Find("PopMainAboutMenu") == null, "the about page to close");

            // The two link taps are checked by capturing standard error and counting the lines
            // that start with "OpenURL: http". The previous writer is restored in finally, so a
            // failing tap does not leave standard error redirected.
            var log = new System.IO.StringWriter();
            var stderr = Console.Error;
            Console.SetError(log);
            try
            {
                Tap("PopMainSettingMenu/buttonWeb");
                Tap("PopMainSettingMenu/buttonForum");
            }
            finally
            {
                Console.SetError(stderr);
            }
            Assert.Equal(2, log.ToString().Split('\n').Count(l => l.StartsWith("OpenURL: http")));
        }
    }
}
