using System;
using System.Collections.Generic;
using System.Linq;
using CYMEZO.Game;
using model.hero;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The hero screens from the village, and the hero rules the server stand-in applies.
    /// </summary>
    [Collection("Engine")]
    public class HeroTests : Play
    {
        [Fact]
        public void HeroButtonListsTheGamersHeroes()
        {
            EnterTown();
            Tap("HeroButton");
            Pump(() => Label("LabelNum") != string.Empty, "the hero list");

            Assert.Equal("3/" + LocalCache.Gamer.MaxHeroSlotNumber, Label("LabelNum"));
            Assert.Equal(LocalCache.Gamer.HeroList.Select(h => h.Hero.Data.Name), new[] { "0", "1", "2" }.Select(row => Label("grid/" + row + "/nameInfo")));
        }

        [Fact]
        public void HeroRowOpensItsDetailAndBackReturnsToTheList()
        {
            EnterTown();
            Tap("HeroButton");
            Pump(() => Host.Find("grid/2") != null, "the hero rows");
            HeroContainer hero = LocalCache.Gamer.HeroList[2];

            Tap("grid/2");
            Pump(() => Label("heroDetail(Clone)/nameLab") != string.Empty, "the hero detail");
            Assert.Equal(hero.Hero.Data.Name, Label("heroDetail(Clone)/nameLab"));
            Assert.Equal(hero.Hero.Level.ToString(), Label("heroDetail(Clone)/level"));
            Assert.NotNull(Host.Find("heroDetail(Clone)/starObjs" + (hero.Hero.Data.StarLevel - 1)));

            Tap("heroInfoControl(Clone)/btnBack");
            Pump(() => Host.Find("grid/2") != null, "the hero list again");
            Assert.Null(Host.Find("heroDetail(Clone)"));
        }
    }
}
