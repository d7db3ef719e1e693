using System;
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
    /// The program as the host runs it, for every area's tests: both servers in-process on free
    /// loopback ports (a new gamer starts with StartMoney money and StartGems gems), scene 0 through
    /// the update check to the login screen, and register / sign in / role to the village. Each test
    /// class gets a fresh device (its own data folder) from a new Play and disposes it.
    /// </summary>
    public class Play : IDisposable
    {
        public const int StartMoney = 100000;
        public const int StartGems = 5000;
        public static readonly GameServerHost Game;
        public static readonly ContentServer Content;

        public readonly string DataPath = Path.Combine(Path.GetTempPath(), "play-tests-" + Guid.NewGuid().ToString("N"));

        static Play()
        {
            Game = GameServerHost.Start();
            Game.World.StartMoney = StartMoney;
            Game.World.StartGems = StartGems;
            Content = new ContentServer(null, 0) { GamePort = Game.Port };
            Content.Start();
            Environment.SetEnvironmentVariable("GAME_CONTENT_HOST", "127.0.0.1:" + Content.Port);
        }

        public Play()
        {
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataPath);
        }

        public virtual void Dispose()
        {
            GameClient.Instance().Disconnect();
            MainUIManager.getInstence().clear();   // as the program does before it leaves a scene
            Host.Reset();
            Game.World.StartGuideStep = 0;
            Game.World.StartLevel = 1;
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", null);
            if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
        }

        /// <summary>The gamer logged in on the server stand-in (after EnterTown).</summary>
        public static CYMEZO.Game.Gamer ServerGamer
        {
            get { return Game.World.Gamers[LocalCache.Gamer.GamerID]; }
        }

        /// <summary>A program start up to the login screen with the server list filled in.</summary>
        public void StartProgram()
        {
            Host.Reset();
            MainUIManager.getInstence().clear();
            CYMEZO.UIData.UIDataManager.getInstance().setFreeShopComing(false);  // as in a new program, no earlier run's free-shop notice waits
            CYMEZO.UIData.UIDataManager.getInstance().setLastPos(null);  // nor the screen an earlier run's battle was entered from
            GameIniter.SDKInited = false;
            VarHolder.Logined = false;
            VarHolder.UserToken = null;
            Scenes.RegisterAll();
            Application.LoadLevel(Scenes.PREPARE);
            Pump(() => Label("ServerName") != string.Empty, "server list");
        }

        public static void Pump(Func<bool> done, string what, int seconds = 20)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(seconds);
            while (!done())
            {
                Assert.True(DateTime.UtcNow < end, "waited in vain for " + what);
                Thread.Sleep(2);
                Host.Frame();
            }
        }

        /// <summary>Ticks frames for a while so that replies to what was sent arrive.</summary>
        public static void Settle(int frames = 30)
        {
            for (int i = 0; i < frames; i++)
            {
                Thread.Sleep(5);
                Host.Frame();
            }
        }

        public static void Tap(string name)
        {
            GameObject go = Host.Find(name);
            Assert.True(go != null, "no active " + name);
            UICamera.Tap(go);
            Host.Frame();
        }

        public static void Type(string name, string text)
        {
            Host.Find(name).GetComponent<UIInput>().value = text;
        }

        public static string Label(string name)
        {
            GameObject go = Host.Find(name);
            return go == null ? string.Empty : go.GetComponent<UILabel>().text ?? string.Empty;
        }

        public static bool Shown(string text)
        {
            return !string.IsNullOrEmpty(text) && Host.AllRoots.SelectMany(r => r.GetComponentsInChildren<UILabel>())
                .Any(l => l.gameObject.activeInHierarchy && l.text == text);
        }

        public static void Register(string name, string password, string repeat)
        {
            Tap("RegisterButton");
            Type("InputName", name);
            Type("InputPsw", password);
            Type("InputPswRe", repeat);
            Tap("ConfirmButton");
        }

        /// <summary>Register, sign in, log in, take the (new) role: the town.</summary>
        public static void RegisterAndEnterTown(string name)
        {
            Register(name, "secret1", "secret1");
            Pump(() => Host.Find("IdInput") != null, "the account panel after registering");
            Assert.Equal(name, Label("IdTextField"));
            Tap("LoginButton");
            Pump(() => VarHolder.Logined, "platform sign-in");
            Tap("LoginButton");
            Pump(() => Host.Find("listItem(Clone)") != null, "role list");
            Tap("listItem(Clone)");
            // The loading overlay (UISceneSwitcher) keeps taps off the town until the switch has run its entry, whose
            // kick shop query is answered before a player's first tap (its ShopUpdate opens the free shop on a chapter list).
            Pump(() => Application.loadedLevel == Scenes.FARM && Label("labelUserName") != string.Empty && Host.Find("UISceneSwitcher") == null
                && LocalCache.Gamer.ShopList.Any(s => s.ShopID == MenuData.KICK_SHOP), "the town");
        }

        /// <summary>New gamers of this test start past the tutorial (its one step).</summary>
        public static void SkipTutorial()
        {
            Game.World.StartGuideStep = 1;
        }

        /// <summary>The fight running in the battle scene (null until it has begun).</summary>
        public static COTK.GM.BattleManager Fight
        {
            get { return model.GameManager.getInstance().battleManager; }
        }

        /// <summary>A fresh program start and a new account in the village; returns the account name.</summary>
        public string EnterTown()
        {
            StartProgram();
            string name = "p" + Guid.NewGuid().ToString("N").Substring(0, 9);
            RegisterAndEnterTown(name);
            return name;
        }
    }
}
