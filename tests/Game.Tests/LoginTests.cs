/*
 * Drives the login screen through Play's helpers. Each test starts the program at the login screen
 * and registers accounts through the register panel. It then taps and reads UI objects by name,
 * pumping frames until the expected state appears. The first test checks that the saved-account
 * history lists each registered name in registration order, and that choosing a row fills the name
 * field and signs in. The second checks that the recovery button shows the invalid-name text only
 * after a bad name is typed.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The login screen's saved accounts and password recovery, through LoginMenuBehavior.</summary>
    [Collection("Engine")]
    public class LoginTests : Play
    {
        private static string NewName()
        {
            // "l" plus eight hex characters of a new GUID gives a nine-character name that differs
            // on each call, so accounts don't collide on the server all tests share.
            return "l" + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        [Fact]
        public void SavedAccountsListOneRowEachAndTheChosenOneLogsIn()
        {
            StartProgram();
            string first = NewName(), second = NewName();
            Register(first, "secret1", "secret1");
            Pump(() => Label("IdTextField") == first, "the first account");
            Tap("buttonCenter");
            Register(second, "secret2", "secret2");
            Pump(() => Label("IdTextField") == second, "the second account");
            Tap("buttonCenter");

            Tap("HistoryButton");
            Pump(() => Host.Find("listItem(Clone)") != null, "the saved accounts");
            // Starting from the parent of the first row found, this collects every UIRefrence
            // below it whose object has the row name, so all rows are gathered and not only the
            // one Host.Find returns.
            GameObject[] rows = Host.Find("listItem(Clone)").transform.parent.GetComponentsInChildren<UIRefrence>()
                .Select(r => r.gameObject).Where(g => g.name == "listItem(Clone)").ToArray();
            // The label of each row's first referenced object holds the account name.
            Assert.Equal(new[] { first, second }, rows.Select(r => r.GetComponent<UIRefrence>().objs[0].GetComponent<UILabel>().text));

            Tap("listItem(Clone)#1");
            Assert.Equal(first, Label("IdTextField"));
            Tap("LoginButton");
            // The wait needs both the logged-in flag and the matching user id, so signing in as
            // the other account ends in a timeout.
            Pump(() => COTK.Game.VarHolder.Logined && COTK.Game.VarHolder.UserID == first, "sign-in with the chosen account");
        }

        [Fact]
        public void PasswordRecoveryRefusesAnInvalidNameWithTheCodesBox()
        {
            StartProgram();
            string name = NewName();
            Register(name, "secret1", "secret1");
            Pump(() => Label("IdTextField") == name, "the account panel");
            Tap("buttonCenter");

            Tap("ReturnPswButton");
            // Before any name is typed, the invalid-name text must be absent, so the later check
            // can only come from the one-letter name.
            Assert.False(Shown(model.TxtConstants.TXT_REG_INVALIDUSERNAME));

            Host.Find("IdInput").GetComponent<UIInput>().value = "a";
            Tap("ReturnPswButton");
            Assert.True(Shown(model.TxtConstants.TXT_REG_INVALIDUSERNAME));
        }
    }
}
