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
        }
    }
}
