using System;
using System.Collections.Generic;
using System.Linq;
using COTK.Controllers;
using CYMEZO.Game;
using model;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The line-up screens from the village: the starting formation, saving it, a slot's actions,
    /// the hero list, the formation list and the tower line-up; and what the server keeps.
    /// </summary>
    [Collection("Engine")]
    public class FormationTests : Play
    {
        static FormationGroup ServerGroup
        {
            get { return ServerGamer.PvEData.FormationGroupList.Find(g => g.Group == 1); }
        }

        static void OpenFormation()
        {
            Tap("FormationButton");
            Pump(() => Label("labelFormationGrid") != string.Empty, "the formation screen");
        }

        [Fact]
        public void SlotActionMakesAnotherHeroLeaderAndGoSavesTheLineUp()
        {
            EnterTown();
            Assert.Equal(3, ServerGroup.HeroList.Count);
            OpenFormation();
            Assert.Equal("3/3", Label("labelFormationGrid"));
            Guid second = ServerGroup.HeroList.Find(h => h.LineIndex * 3 + h.Column == 1).HeroUniqueID;

            Tap("containers1");
            Pump(() => Host.Find("setButton") != null, "the slot's actions");
            Assert.Equal(HeroHelper.GetHero(LocalCache.Gamer, second).Hero.Data.Name, Label("PopHeroSetMenu/heroName"));
            Tap("setButton");
            Tap("goButton");

            Pump(() => ServerGroup.HeroList.Find(h => h.IsLeader).HeroUniqueID == second, "the saved leader");
            Pump(() => Host.Find("UIFormationMenu") == null, "the screen to close");
            Pump(() => Label("IconPos/atlasPrefab0(Clone)/nameInfo") == HeroHelper.GetHero(LocalCache.Gamer, second).Hero.Data.Name, "the new leader's head");
        }

        [Fact]
        public void ServerKeepsOnlyALineUpOfOwnHeroesOnOpenSlotsOfAnUnlockedFormation()
        {
            EnterTown();
            List<FormationHero> kept = ServerGroup.HeroList;
            Guid hero = kept[0].HeroUniqueID;

            DataSender.SaveFormation(1, new List<FormationHero> { new FormationHero(8) { HeroUniqueID = hero, IsLeader = true } });
            Pump(() => Shown("数据不同步，请重新登录"), "the unsync box for a slot the formation keeps shut");
            DataSender.SaveFormation(2, new List<FormationHero> { new FormationHero(1) { HeroUniqueID = hero, IsLeader = true } });
            Settle();
            DataSender.SaveFormation(1, new List<FormationHero> { new FormationHero(0) { HeroUniqueID = hero }, new FormationHero(1) { HeroUniqueID = hero } });
            Settle();
            Assert.Same(kept, ServerGroup.HeroList);

            DataSender.SaveFormation(1, new List<FormationHero> { new FormationHero(4) { HeroUniqueID = hero, IsLeader = true } });
            Pump(() => ServerGroup.HeroList.Count == 1, "a valid line-up kept");
            Assert.Equal(1, ServerGroup.HeroList[0].LineIndex);
        }
    }
}
