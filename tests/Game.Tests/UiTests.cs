/*
 * Exercises the UI framework without the full game: each test resets Host to a scene holding only
 * an "Anchor center" object, builds the minimum cached state by hand, then drives menus or the
 * message box. Buttons not in the scene are made as new GameObjects and passed through Wire, which
 * adds a UIButtonMessage calling the named handler on the view's object, so a tap reaches the same
 * method a prefab button would. Host.Frame and Host.Frames advance the engine so loads, pushes and
 * destroys take effect before asserting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYMEZO.Game;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The UI framework as the game joins it: menus stacked by MainUIManager load their views
    /// through ui.UIManager, and the message box answers through MessageBoxManager, its buttons
    /// wired by its prefab line. Other buttons are wired to their view's handler as the prefabs
    /// wire them (a UIButtonMessage). Taps go through the NGUI stand-in.
    /// </summary>
    [Collection("Engine")]
    public class UiTests
    {
        /// <summary>
        /// Resets the host, adds the "Anchor center" object and runs one frame before any menu is
        /// made.
        /// </summary>
        private static GameObject Scene()
        {
            Host.Reset();
            GameObject anchor = new GameObject("Anchor center");
            Host.Frame();
            return anchor;
        }

        private static GameObject Wire(GameObject button, Component view, string handler)
        {
            UIButtonMessage message = button.AddComponent<UIButtonMessage>();
            message.target = view.gameObject;
            message.functionName = handler;
            return button;
        }

        [Fact]
        public void MessageBoxRunsTheChosenButtonsCallbackWithItsArgs()
        {
            Scene();
            object[] confirmed = null;
            bool cancelled = false;
            MessageBoxManager.getInstance().Choose("Title", "Sell this hero?", "Yes", "No",
                args => confirmed = args, args => cancelled = true, new object[] { 7 });
            UIGeneralMsgBox box = UnityEngine.Object.FindObjectOfType<UIGeneralMsgBox>();
            Assert.Equal("Sell this hero?", box.stringDesc.GetComponent<UILabel>().text);
            Assert.Equal("No", box.buttonRight.GetComponent<UILabel>().text);

            UICamera.Tap(box.buttonLeft);
            Host.Frame();

            Assert.Equal(new object[] { 7 }, confirmed);
            Assert.False(cancelled);
            // Unity's overloaded equality makes a destroyed object compare equal to null, so this
            // shows the box closed after the frame.
            Assert.True(box == null);
        }

        [Fact]
        public void MessageBoxWithoutCancelTextShowsOnlyTheCentreButton()
        {
            Scene();
            bool confirmed = false;
            // An empty cancel text leaves a single centre button at z 0; no frame runs after the
            // tap, so the callback must run during the tap itself.
            MessageBoxManager.getInstance().Choose("Title", "Check the network", "Retry", string.Empty, args => confirmed = true);
            UIGeneralMsgBox box = UnityEngine.Object.FindObjectOfType<UIGeneralMsgBox>();

            Assert.Equal("Retry", box.buttonCenter.GetComponent<UILabel>().text);
            Assert.Equal(0f, box.buttonCenter.transform.localPosition.z);
            Assert.NotEqual("Retry", box.buttonLeft.GetComponent<UILabel>().text);

            UICamera.Tap(box.buttonCenter);
            Assert.True(confirmed);
        }

        [Fact]
        public void GuildMenuShowsTheCachedGuildAndClosingReopensTheMailMenuBelow()
        {
            Scene();
            MainUIManager.getInstence().clear();
            GameObject village = new GameObject("village");
            village.SetActive(false);
            // An inactive FarmUIManager is registered as the main menu, and the gamer is given a
            // guild with themselves as Governor, which is expected to show tab 2.
            CYMEZO.UIData.UIDataManager.getInstance().setMainMenu(village.AddComponent<FarmUIManager>());
            LocalCache.Gamer = new LocalGamer { GamerID = Guid.NewGuid(), mailInit = true, Guild = new Guild { Name = "Peach Garden", UniqueCode = "1042", Announcement = string.Empty } };
            LocalCache.Gamer.Guild.GamerList.Add(new GuildGamer { GamerID = LocalCache.Gamer.GamerID, Title = Title.Governor });

            MainUIManager.getInstence().pushWindows("prefabs/menuControl/MessageMenuControl", null);
            Host.Frames(3);
            // Pushing the guild menu over the mail menu destroys the mail view, seen as null;
            // closing the guild must recreate it and leave its path on top.
            UIComponent mailBefore = UnityEngine.Object.FindObjectOfType<UIMessageMenu>();
            MainUIManager.getInstence().pushWindows("prefabs/menuControl/UIGuildMainControl", null);
            Host.Frames(5);

            UIGuildMainMenu guild = UnityEngine.Object.FindObjectOfType<UIGuildMainMenu>();
            Assert.Equal("Peach Garden", guild.labelName.text);
            Assert.Equal("1042", guild.labelID.text);
            Assert.True(guild.tabButton[2].activeSelf);
            Assert.True(mailBefore == null);

            UICamera.Tap(Wire(new GameObject("ButtonClose"), guild, "onCloseClick"));
            Host.Frames(2);

            Assert.True(guild == null);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<UIMessageMenu>());
            Assert.True(MainUIManager.getInstence().checkAlreadyTop("prefabs/menuControl/MessageMenuControl"));
        }

        [Fact]
        public void FormationArrowsSkipFormationsAboveTheGamersLevelAndGoSavesTheChoice()
        {
            Scene();
            MainUIManager.getInstence().clear();
            GameObject village = new GameObject("village");
            village.SetActive(false);
            CYMEZO.UIData.UIDataManager.getInstance().setMainMenu(village.AddComponent<FarmUIManager>());
            // Three formations, one above the gamer's level 5: from Line, the right arrow must
            // skip Wedge (level 10) and land on Arrow.
            DrasaNia.Framework.SourceCache<FormationSource>.InitializeSourceTable(new Dictionary<int, FormationSource>
            {
                { 1, new FormationSource { FormationID = 1, Name = "Line", RequireLevel = 1, SlotList = new List<int> { 3, 4, 5 } } },
                { 2, new FormationSource { FormationID = 2, Name = "Wedge", RequireLevel = 10, SlotList = new List<int> { 1, 4, 7 } } },
                { 3, new FormationSource { FormationID = 3, Name = "Arrow", RequireLevel = 1, SlotList = new List<int> { 0, 4, 8 } } },
            }, 1);
            LocalCache.Gamer = new LocalGamer { GamerID = Guid.NewGuid(), Level = 5 };
            // Group 1 starts on formation 1, so the menu opens on Line.
            LocalCache.Gamer.FormationGroupList.Add(new FormationGroup { Group = 1, FormationID = 1 });

            MainUIManager.getInstence().pushWindows("prefabs/menuControl/formationMenuControl", new object[] { null, null, true, 1, null });
            Host.Frames(6);
            UIFormationMenu menu = UnityEngine.Object.FindObjectOfType<UIFormationMenu>();
            Assert.Equal("Line", menu.formationName.text);

            UICamera.Tap(Wire(new GameObject("ButtonRight"), menu, "onRightClick"));
            Assert.Equal("Arrow", menu.formationName.text);
            UICamera.Tap(Wire(new GameObject("ButtonGo"), menu, "onGoClick"));
            Host.Frames(2);

            // Go stores Arrow's ID 3 for group 1 and closes the menu.
            Assert.Equal(3, LocalCache.Gamer.GetFormationID(1));
            Assert.True(menu == null);
        }
    }
}
