/*
 * Runs the client's network layer against an in-process game server. The constructor installs
 * static data and configuration, resets the host, creates the ClientModule object and binds
 * notifier events into the raised list, which Pump polls while ticking frames. LogIn walks through
 * registration, the role query and the role login. Tests then compare the client cache with the
 * server's gamer and check that a taken name brings up a message box. Other tests drop connections
 * to see a request either reconnect with a fresh key or end in relogin with a stale one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using COTK;
using COTK.Controllers;
using COTK.Game;
using CYMEZO.Client;
using CYMEZO.Game;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The network client as the program joins it: ClientModule (a persistent scene object) fills the
    /// route table and processes replies each frame; DataSender sends; the game server stand-in runs
    /// in-process on a free loopback port.
    /// </summary>
    [Collection("Engine")]
    public class NetTests : IDisposable
    {
        private const string Ip = "127.0.0.1";
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own server, and Dispose
        /// stops it.
        /// </summary>
        private readonly GameServerHost server = GameServerHost.Start();
        /// <summary>
        /// The constructor's handlers fill this list and Pump conditions read it. LogIn clears it,
        /// so later waits see only new events.
        /// </summary>
        private readonly List<NotifyType> raised = new List<NotifyType>();
        private readonly ClientModule module;

        public NetTests()
        {
            // What GameIniter sets up before the login: the static data and the configuration.
            SourcePacker.InstallSourceCache(GameClient.Instance().SourceVersion);
            model.GameManager.getInstance().initConfiguration(false);
            Host.Reset();
            MainUIManager.getInstence().clear();
            new GameObject("Anchor center");
            module = new GameObject("ClientModule").AddComponent<ClientModule>();
            Host.Frame();
            // Clearing the cached gamer and the relogin flag keeps an earlier test's values from
            // satisfying this test's checks.
            LocalCache.Gamer = null;
            VarHolder.Relogin = false;
            foreach (NotifyType type in new[] { NotifyType.RegistSuccess, NotifyType.GamerQueryRoles, NotifyType.GamerLogin, NotifyType.Reconneted, NotifyType.Relogin })
            {
                // Since C# 5, each foreach iteration has its own variable, so each handler records
                // its own notify type.
                ClientNotifier.Instance().Bind(type, this, e => raised.Add(type));
            }
            // LoginMenuBehaivor's part: a Create reply is echoed as NonAuth_CreateGamer.
            ClientNotifier.Instance().Bind(NotifyType.GamerCreate, this,
                e => DataSender.Create((string)e.getArgs()[0], (string)e.getArgs()[1], (string)e.getArgs()[2]));
        }

        public void Dispose()
        {
            // Bindings are removed for both owners, so the next test's notifier runs none of this
            // test's handlers.
            ClientNotifier.Instance().Unbind(this);
            ClientNotifier.Instance().Unbind(module);
            GameClient.Instance().Disconnect();
            server.Stop();
        }

        private void Pump(Func<bool> done)
        {
            // Each pass sleeps 5 ms and then ticks a frame. After ten seconds without the
            // condition, the assert fails the test.
            DateTime end = DateTime.UtcNow.AddSeconds(10);
            while (!done())
            {
                Assert.True(DateTime.UtcNow < end, "no answer from the game server");
                Thread.Sleep(5);
                Host.Frame();
            }
        }

        private Gamer LogIn(string user, string password)
        {
            // Registration must succeed before the first Login, which sends no gamer id and is
            // answered with GamerQueryRoles.
            DataSender.RegisteNewUser(Ip, server.Port, user, password);
            Pump(() => raised.Contains(NotifyType.RegistSuccess));
            DataSender.Login(Ip, server.Port, user, password);
            Pump(() => raised.Contains(NotifyType.GamerQueryRoles));
            // Single fails unless the server made exactly one gamer for the user. Its GamerID is
            // needed by the second Login, which picks the role.
            Gamer made = server.World.GamersOf(user).Single();
            DataSender.Login(Ip, server.Port, user, made.GamerID, password);
            Pump(() => raised.Contains(NotifyType.GamerLogin));
            raised.Clear();
            return made;
        }

        [Fact]
        public void RegisterLoginAndRolePickCacheTheGamerTheServerMade()
        {
            Gamer made = LogIn("liubei", "pw1");

            LocalGamer gamer = LocalCache.Gamer;
            Assert.Equal(made.GamerID, gamer.GamerID);
            Assert.Equal("liubei", gamer.Name);
            Assert.Equal(1, gamer.Level);
            // A new gamer's hero count must equal the server's StartHeroes.
            Assert.Equal(server.World.StartHeroes, gamer.HeroList.Count);
            Assert.Equal(made.PvEData.HeroList.Select(h => h.HeroID), gamer.HeroList.Select(c => c.Hero.HeroID));
            // Items are compared as "id x number" strings, so ids, counts and order must all
            // match.
            Assert.Equal(made.ItemData.ItemList.Select(i => i.ItemID + "x" + i.Number), gamer.ItemList.Select(i => i.ItemID + "x" + i.Number));
            Assert.NotEmpty(gamer.ItemList);
            Assert.Equal(made.Passport.RandomID, gamer.Passport.RandomID);
        }

        [Fact]
        public void TakenGamerNameComesBackAsTheNameDialog()
        {
            LogIn("liubei", "pw1");
            DataSender.RegisteNewUser(Ip, server.Port, "zhangfei", "pw2");
            Pump(() => raised.Contains(NotifyType.RegistSuccess));

            // The requested gamer name differs from the first account's only in case, yet the
            // server answers with the name-taken text and creates no gamer.
            DataSender.Create("zhangfei", "pw2", "LiuBei");
            Pump(() => UnityEngine.Object.FindObjectOfType<UIGeneralMsgBox>() != null);

            UIGeneralMsgBox box = UnityEngine.Object.FindObjectOfType<UIGeneralMsgBox>();
            Assert.Equal(LanguageCache.Get("TXT_ERROR_NAMESAME"), box.stringDesc.GetComponent<UILabel>().text);
            Assert.Empty(server.World.GamersOf("zhangfei"));
        }

        [Fact]
        public void RequestAfterADroppedConnectionReconnectsAndThenGoesOut()
        {
            Gamer made = LogIn("liubei", "pw1");
            string oldKey = made.Passport.RandomID;
            server.DropConnections();
            // The request is sent only after the client has seen the connection close.
            Pump(() => GameClient.Instance().IsClosed);

            // A request sent on a closed connection first raises Reconneted. Waiting until the
            // server has stored step 7 shows the request itself went out after reconnecting.
            DataSender.SetGuideStep(7);
            Pump(() => raised.Contains(NotifyType.Reconneted));
            Pump(() => made.ExtraData.LastGuideStep == 7);

            // Reconnecting issues a new key, which the client cache takes over.
            Assert.NotEqual(oldKey, made.Passport.RandomID);
            Assert.Equal(made.Passport.RandomID, LocalCache.Gamer.Passport.RandomID);
            Assert.False(GameClient.Instance().IsReconnecting);
        }

        [Fact]
        public void ReconnectWithAStaleKeyEndsInRelogin()
        {
            LogIn("liubei", "pw1");
            // Overwriting the cached key with a value the server never issued makes the reconnect
            // fail. The client then raises Relogin, sets VarHolder.Relogin and raises no
            // Reconneted.
            LocalCache.Gamer.Passport.RandomID = "stale";
            server.DropConnections();
            Pump(() => GameClient.Instance().IsClosed);

            DataSender.SetGuideStep(7);
            Pump(() => raised.Contains(NotifyType.Relogin));

            Assert.True(VarHolder.Relogin);
            Assert.DoesNotContain(NotifyType.Reconneted, raised);
        }
    }
}
