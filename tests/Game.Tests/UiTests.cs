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
    /// through ui.UIManager, and the message box answers through MessageBoxManager. Buttons are
    /// wired to their view's handler as the prefabs wire them (a UIButtonMessage) and tapped
    /// through the NGUI stand-in.
    /// </summary>
    [Collection("Engine")]
    public class UiTests
    {
        private static GameObject Scene()
        {
            Host.Reset();
            MainUIManager.getInstence().clear();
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
        public void MailMenuShowsCachedMailsAndClosingReopensTheMenuBelow()
        {
            Scene();
            SystemMail mail = new SystemMail { MailID = Guid.NewGuid(), Title = "Welcome back", CreatedTime = new DateTime(2026, 12, 1) };
            LocalCache.MailList = new List<SystemMail> { mail };
            LocalCache.Gamer = new LocalGamer { mailInit = true };
            LocalCache.Gamer.MailList.Add(new MailRecord { MailID = mail.MailID });

            MainUIManager.getInstence().pushWindows("prefabs/menucontrol/PopActiveControl", null);
            Host.Frames(2);
            PopActiveMenu below = UnityEngine.Object.FindObjectOfType<PopActiveMenu>();
            MainUIManager.getInstence().pushWindows("prefabs/menuControl/MessageMenuControl", null);
            Host.Frames(3);

            Assert.Equal(3000f, below.transform.localPosition.y);
            UIMessageMenu menu = UnityEngine.Object.FindObjectOfType<UIMessageMenu>();
            Assert.Contains("Welcome back", menu.mailList.GetComponentsInChildren<UIMessageContent>(true).Select(c => c.title.text));

            UICamera.Tap(Wire(new GameObject("ButtonClose"), menu, "ClickClose"));
            Host.Frame();

            Assert.True(menu == null);
            Assert.Equal(0f, below.transform.localPosition.y);
            Assert.True(MainUIManager.getInstence().checkAlreadyTop("prefabs/menucontrol/PopActiveControl"));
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

            UICamera.Tap(Wire(box.buttonLeft, box, "onLeftButtonClick"));
            Host.Frame();

            Assert.Equal(new object[] { 7 }, confirmed);
            Assert.False(cancelled);
            Assert.True(box == null);
        }

        [Fact]
        public void MessageBoxWithoutCancelTextShowsOnlyTheCentreButton()
        {
            Scene();
            bool confirmed = false;
            MessageBoxManager.getInstance().Choose("Title", "Check the network", "Retry", string.Empty, args => confirmed = true);
            UIGeneralMsgBox box = UnityEngine.Object.FindObjectOfType<UIGeneralMsgBox>();

            Assert.Equal("Retry", box.buttonCenter.GetComponent<UILabel>().text);
            Assert.Equal(0f, box.buttonCenter.transform.localPosition.z);
            Assert.NotEqual("Retry", box.buttonLeft.GetComponent<UILabel>().text);

            UICamera.Tap(Wire(box.buttonCenter, box, "onCenterButtonClick"));
            Assert.True(confirmed);
        }
    }
}
