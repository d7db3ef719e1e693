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
        /// <summary>
        /// The group is looked up on every read, so a Pump condition sees a list the server has
        /// replaced.
        /// </summary>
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

            // The new leader is awaited on the server rather than on screen.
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

            // Counts the visible data-unsync labels, one for each refused save.
            Func<int> unsyncBoxes = () => Host.AllRoots.SelectMany(r => r.GetComponentsInChildren<UILabel>())
                .Count(l => l.gameObject.activeInHierarchy && l.text == TxtConstants.TXT_DATAUNSYNC);
            // Three refused saves: slot 8, formation group 2, and the same hero twice.
            DataSender.SaveFormation(1, new List<FormationHero> { new FormationHero(8) { HeroUniqueID = hero, IsLeader = true } });
            DataSender.SaveFormation(2, new List<FormationHero> { new FormationHero(1) { HeroUniqueID = hero, IsLeader = true } });
            DataSender.SaveFormation(1, new List<FormationHero> { new FormationHero(0) { HeroUniqueID = hero }, new FormationHero(1) { HeroUniqueID = hero } });
            Pump(() => unsyncBoxes() == 3, "an unsync box for a shut slot, a locked formation and a hero twice");
            // Refused saves leave the server's original list object in place.
            Assert.Same(kept, ServerGroup.HeroList);

            DataSender.SaveFormation(1, new List<FormationHero> { new FormationHero(4) { HeroUniqueID = hero, IsLeader = true } });
            Pump(() => ServerGroup.HeroList.Count == 1, "a valid line-up kept");
            // Slot 4 gives LineIndex 4 / 3 = 1.
            Assert.Equal(1, ServerGroup.HeroList[0].LineIndex);
        }

        [Fact]
        public void HeroListPutsThePickedHeroIntoAnEmptySlot()
        {
            EnterTown();
            OpenFormation();
            Guid third = ServerGroup.HeroList.Find(h => h.Column == 2).HeroUniqueID;
            Tap("containers2");
            Pump(() => Host.Find("cancelButton") != null, "the slot's actions");
            // Taking the column-2 hero out leaves 2 of 3 places filled.
            Tap("cancelButton");
            Pump(() => Label("labelFormationGrid") == "2/3", "the hero taken out");

            Tap("containers4");
            Pump(() => Host.Find("grid/2") != null, "the hero list");
            // A hero already in the line-up is marked as working in the list.
            Assert.Equal(TxtConstants.TXT_HEROWORKING, Label("grid/0/descInfo"));
            Assert.Equal(HeroHelper.GetHero(LocalCache.Gamer, third).Hero.Data.Name, Label("grid/2/nameInfo"));
            Tap("grid/2");
            Pump(() => Label("labelFormationGrid") == "3/3", "the line-up with the picked hero");
            Tap("goButton");

            Pump(() => ServerGroup.HeroList.Exists(h => h.HeroUniqueID == third && h.LineIndex == 1 && h.Column == 1), "the hero saved in slot 4");
        }

        [Fact]
        public void ChangedHeroCompletesAChainAndAsLeaderShowsItsLeaderSkill()
        {
            EnterTown();
            // The extra hero is added to the server and to the client, so both sides can place it.
            Hero hero = new Hero { UniqueID = Guid.NewGuid(), HeroID = 102, Level = 1, SkillList = new List<MobSkill> { new MobSkill { SkillID = 3, Level = 1 } } };
            ServerGamer.PvEData.HeroList.Add(hero);
            LocalCache.Gamer.AddHero(hero);
            OpenFormation();
            // At first no leader skill name shows.
            Assert.Equal(string.Empty, Label("techName"));
            Tap("containers1");
            Pump(() => Host.Find("changeButton") != null, "the slot's actions");
            Tap("changeButton");
            Pump(() => Host.Find("grid/3") != null, "the hero list");
            Tap("grid/3");
            Pump(() => Shown("Brave"), "the chain of the two heroes");
            Tap("rootChain/btnChainInfo(Clone)");
            Assert.Equal("勇气：提高攻击。", Label("lBufferDesc"));

            Tap("containers1");
            Pump(() => Host.Find("setButton") != null, "the slot's actions");
            Tap("setButton");
            // Made leader, the new hero shows the "Rally" leader skill.
            Pump(() => Label("techName") == "Rally", "the leader's leader skill");
            Tap("goButton");
            Pump(() => ServerGroup.HeroList.Find(h => h.IsLeader).HeroUniqueID == hero.UniqueID, "the saved line-up");
        }

        [Fact]
        public void HeroListAddsNoHeroBeyondTheCapacity()
        {
            EnterTown();
            // Takes a hero of type Hero whose name the gamer does not own yet, and gives it only
            // to the client.
            HeroSource other = DrasaNia.Framework.SourceCache<HeroSource>.GetSourceList().First(h => h.Type == HeroType.Hero
                && !LocalCache.Gamer.HeroList.Exists(o => o.Hero.Data.Name == h.Name));
            LocalCache.Gamer.AddHero(new Hero { UniqueID = Guid.NewGuid(), HeroID = other.HeroID, Level = 1 });
            OpenFormation();
            Tap("containers4");
            Pump(() => Host.Find("grid/3") != null, "the hero list");

            Tap("grid/3");
            Settle();
            // At full capacity, tapping the fourth hero leaves the list open and the line-up at 3.
            Assert.NotNull(Host.Find("grid/3"));
            Assert.Equal(3, LocalCache.Gamer.GetFormationHeroList().Count);
        }

        [Fact]
        public void FormationListSwitchesTheLineUpToAnotherFormation()
        {
            EnterTown();
            // Level 10, set on both sides, opens formation 2, the level that the locked test's tip
            // names.
            LocalCache.Gamer.Level = 10;
            ServerGamer.CoreData.Level = 10;
            OpenFormation();
            Tap("formationButton");
            Pump(() => Host.Find("listItem(Clone)#2") != null, "the formation list");
            Assert.True(Shown("Wedge"));

            Tap("listItem(Clone)#2");
            Pump(() => Label("formationName") == "Wedge", "the new formation");
            Tap("goButton");

            Pump(() => ServerGroup.FormationID == 2, "the saved formation");
            // The saved Wedge places the three heroes in slots 1, 3 and 4.
            Assert.Equal(new[] { 1, 3, 4 }, ServerGroup.HeroList.Select(h => h.LineIndex * 3 + h.Column).OrderBy(i => i));
        }

        [Fact]
        public void FormationAboveTheGamersLevelOnlyTellsTheLevelItOpensAt()
        {
            EnterTown();
            OpenFormation();
            Tap("formationButton");
            Pump(() => Host.Find("listItem(Clone)#2") != null, "the formation list");

            Tap("listItem(Clone)#2");
            // At the starting level, tapping formation 2 only shows the level-10 tip and the
            // formation stays "Line".
            Pump(() => Shown(string.Format(TxtConstants.TXT_GAMERLEVELUNLOCK, 10)), "the level tip");
            Assert.Equal("Line", Label("formationName"));
        }

        [Fact]
        public void TowerLineUpShowsDeadHeroesAndAutoLeavesThemOut()
        {
            EnterTown();
            Guid dead = ServerGroup.HeroList[0].HeroUniqueID;
            // A tower hero with HP 0 counts as dead.
            LocalCache.Gamer.TowerData.BattleHeroList.Add(new TowerHero { HeroID = dead, HP = 0 });
            bool saved = false;
            // The callback sets saved, so the assert at the end proves the window reported the
            // save.
            MainUIManager.getInstence().pushWindows("prefabs/menuControl/formationTowerMenuControl", o => saved = true, null, false, 1, null);
            Pump(() => Label("labelFormationGrid") == "3/3", "the tower line-up");
            Assert.True(Shown(TxtConstants.TXT_HERODEAD));

            // Auto leaves the dead hero out, so 2 of 3 places remain filled.
            Tap("autoButton");
            Pump(() => Label("labelFormationGrid") == "2/3", "the living heroes");
            Tap("goButton");

            Pump(() => ServerGroup.HeroList.Count == 2, "the saved tower line-up");
            Assert.True(saved);
            Assert.DoesNotContain(ServerGroup.HeroList, h => h.HeroUniqueID == dead);
        }
    }
}
