using System;
using System.Linq;
using CYMEZO.Game;
using DrasaNia.Framework;
using GameServer;
using model;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Guild and guild boss (issue 19): from the village's guild button to the server stand-in and
    /// back to the screen. Other members are gamers the server keeps (GameWorld.CreateGamer).
    /// </summary>
    [Collection("Engine")]
    public class GuildTests : Play
    {
        private static Gamer Other(string name, int level = 1)
        {
            lock (Game.World)
            {
                Gamer g = Game.World.CreateGamer("acc" + name, name);
                g.CoreData.Level = level;
                return g;
            }
        }

        private static GuildService.State Guilds
        {
            get { return GuildService.Of(Game.World); }
        }

        private static bool Box(string text)
        {
            return Shown(LanguageCache.Get(text));
        }

        /// <summary>The guild button: the create / join panel for a gamer without a guild.</summary>
        private void OpenGuild()
        {
            EnterTown();
            Tap("GuildButton");
            Pump(() => Host.Find("UIGuildCreateMenu/CreateButton") != null, "the create / join panel");
        }

        private static void Create(string name)
        {
            Tap("UIGuildCreateMenu/CreateButton");
            Pump(() => Host.Find("PopGuildCreateGuildMenu") != null, "the create popup");
            Type("PopGuildCreateGuildMenu/InputName", name);
            Settle(5);
            Tap("PopGuildCreateGuildMenu/CreateButton");
        }

        /// <summary>From the village to the home of a new guild the gamer leads.</summary>
        private void CreateGuild(string name)
        {
            OpenGuild();
            Create(name);
            Pump(() => Label("UIGuildMainMenu/labelName") == name, "the guild home");
        }

        [Fact]
        public void CreatingAGuildPaysItsGemsAndOpensItsHome()
        {
            OpenGuild();
            Create("Dragons");
            Pump(() => Label("UIGuildMainMenu/labelName") == "Dragons", "the guild home");
            Assert.Equal(Play.StartGems - GlobalVar.CreateGuildRMBValue, LocalCache.Gamer.GetGameValue(GameValueType.RMB));
            Assert.Equal(Title.Leader, ServerGamer.GuildData.GuildTitle);
            Assert.Equal("1/" + GlobalVar.ToplimitInitialValue, Label("UIGuildMainMenu/labelMember"));
        }
    }
}
