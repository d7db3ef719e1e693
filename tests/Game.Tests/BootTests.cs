/*
 * Starts the program through the host and checks each boot step both on screen (labels, shown
 * boxes, objects found by name) and in the in-process server's world. Every test begins with
 * StartProgram. The second-start test calls it twice in one test, so the saved account and server
 * choice carry over into the second run. Waits go through Pump, which is given a condition and a
 * description of what is awaited.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using COTK.Game;
using CYMEZO.Client;
using CYMEZO.Utils;
using GameServer;
using model;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The program's start as the host runs it: scene 0 to the login scene, the update check against
    /// the content server stand-in, the server list, register, platform sign-in, game login, role and
    /// the town. Both servers run in-process on free loopback ports; each test is a fresh device
    /// (its own data folder) unless it starts the program twice.
    /// </summary>
    [Collection("Engine")]
    public class BootTests : Play
    {
        [Fact]
        public void UpdateCheckDownloadsTheBundlesAndListsThisMachinesServer()
        {
            StartProgram();

            // The bundle name is the assertion message, so a failure names the file missing under
            // DataPath.
            foreach (string bundle in new[] { "Source", "zh-CN", "introconfig", "uiconfig" })
                Assert.True(File.Exists(Path.Combine(DataPath, bundle + ".assetbundle")), bundle);
            // The chosen server's label is "Local " plus the game server's port, e.g. port 5000
            // shows "Local 5000".
            Assert.Equal("Local " + Game.Port, Label("ServerName"));
            // Once the update check has finished, no updating panel may remain.
            Assert.Null(Host.Find("updatingPrefab(Clone)"));
            string addr; int port; string serverName;
            // GetServer resolves the saved LocalCache.serverID through out parameters; only the
            // port is compared.
            GameManager.getInstance().getConfig().GetServerList().GetServer(LocalCache.serverID, out addr, out port, out serverName);
            Assert.Equal(Game.Port, port);
        }

        [Fact]
        public void RegisteredAccountLogsInTakesItsRoleAndEntersTheTown()
        {
            StartProgram();
            // The name is "boot" plus 8 hex characters of a fresh Guid, so it never collides with
            // accounts other tests left in the shared world.
            RegisterAndEnterTown("boot" + Guid.NewGuid().ToString("N").Substring(0, 8));

            Assert.Equal(Scenes.FARM, Application.loadedLevel);
            Assert.NotNull(LocalCache.Gamer);
            Assert.Equal(LocalCache.Gamer.Name, Label("labelUserName"));
            // The leader's head fills in after the town scene loads, so wait for a non-empty name
            // before comparing.
            Pump(() => Label("IconPos/atlasPrefab0(Clone)/nameInfo") != string.Empty, "the leader's head");
            Assert.Equal(LocalCache.Gamer.GetHeroListLeader().Hero.Data.Name, Label("IconPos/atlasPrefab0(Clone)/nameInfo"));
            Pump(() => Host.Find("loadingPrefab(Clone)") == null, "the loading panel to close");
        }

        [Fact]
        public void SecondStartReusesServerAndAccountAndTheTownShowsTheGamersData()
        {
            StartProgram();
            string name = "boot" + Guid.NewGuid().ToString("N").Substring(0, 8);
            RegisterAndEnterTown(name);

            // The same data folder is reused, so LoginButton leads straight to the saved account's
            // role list without registering.
            StartProgram();
            Tap("LoginButton");
            Pump(() => Host.Find("listItem(Clone)") != null, "role list of the saved account");
            Tap("listItem(Clone)");
            Pump(() => Application.loadedLevel == Scenes.FARM && Label("labelUserName") != string.Empty, "the town");

            // Single also checks that the account owns exactly one gamer on the server.
            CYMEZO.Game.Gamer gamer = Game.World.GamersOf(name).Single();
            CYMEZO.Game.GameValue money = gamer.ValueList.Find(v => v.Type == CYMEZO.Game.GameValueType.Money);
            Assert.Equal(name, VarHolder.UserID);
            Assert.Equal(gamer.Name, Label("labelUserName"));
            Assert.Equal(gamer.Level.ToString(), Label("labelPlayerLv"));
            // Energy reads "current/max", with the max taken from Calculation for the gamer's
            // level.
            Assert.Equal(gamer.PvEData.Energy + "/" + CYMEZO.Game.Calculation.Instance().GetMaxEnergy(gamer.Level), Label("labelPhysicalPower"));
            // When the gamer has no Money entry, the label must read "0".
            Assert.Equal((money == null ? 0 : money.Value).ToString(), Label("labelSilver"));
            Assert.Equal(CYMEZO.Game.GameValueHelper.Get(gamer.ValueList, CYMEZO.Game.GameValueType.RMB).ToString(), Label("labelGem"));
        }

        [Fact]
        public void MismatchedPasswordShowsTheCodesBoxAndRegistersNothing()
        {
            StartProgram();
            string name = "boot" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // The two password fields differ, so registration must stop on the client.
            Register(name, "secret1", "secret2");
            Host.Frames(3);

            Assert.True(Shown(TxtConstants.TXT_REG_NOTSAMEPSW));
            // No account of that name reaches the server.
            Assert.False(Game.World.Accounts.ContainsKey(name));
        }

        [Fact]
        public void EmptyNameShowsTheCodesInvalidNameBox()
        {
            StartProgram();
            // The passwords match, so only the empty name can cause the box.
            Register(string.Empty, "secret1", "secret1");
            Host.Frames(3);

            Assert.True(Shown(TxtConstants.TXT_REG_INVALIDUSERNAME));
        }
    }
}
