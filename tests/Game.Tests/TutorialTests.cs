/*
 * Runs the tutorial in the live village, reading the highlight and black mask from UIGuideManager,
 * the step state from the game's introduction manager and the stored step from ServerGamer. A
 * second test builds an IntroductionManager by hand to check one step's condition without the UI.
 * The tower test calls SkipTutorial before entering the village, unlike the other two.
 */
using System.Linq;
using CYMEZO.Game;
using DrasaNia.Framework;
using COTK.Controllers.IntroImpl;
using model;
using OBRONEX.IntroSystem;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The tutorial: a new gamer's first village shows the guide over the tavern button, the
    /// step is sent to the server and the tap ends it; a step whose condition fails does not open.
    /// The tooltip: the tower's buff hint shows its skill while pressed.
    /// </summary>
    [Collection("Engine")]
    public class TutorialTests : Play
    {
        [Fact]
        public void FirstVillageGuidesToTheTavernAndStoresTheStep()
        {
            EnterTown();
            Pump(() => UIGuideManager.INSTANCE.HighlightedButton != null, "the highlighted button");
            Assert.NotNull(Host.Find("GachaButton/GuideHighlight"));
            Assert.True(UIGuideManager.INSTANCE.IsBlackMaskShown);
            // The server stores step 1 once the guide shows, and the main step already counts as
            // finished before the tap.
            Pump(() => ServerGamer.ExtraData.LastGuideStep == 1, "the step on the server");
            Assert.True(GameManager.getInstance().introductionManager.IsMainStepFinished());

            // Tapping the highlighted button ends the step: the manager stops running and both
            // highlight and mask go.
            Tap("GachaButton");
            Pump(() => !GameManager.getInstance().introductionManager.IsRunning, "the step over");
            Assert.Null(Host.Find("GachaButton/GuideHighlight"));
            Assert.False(UIGuideManager.INSTANCE.IsBlackMaskShown);
        }

        [Fact]
        public void StepWhoseConditionFailsDoesNotOpen()
        {
            EnterTown();
            // A standalone manager, built with null and enabled by hand, whose step on
            // onGachaResult has one CanHeroEvolveCondition given "nobody"; UpdateIntro must return
            // false and leave the main step unfinished.
            IntroductionManager manager = new IntroductionManager(null);
            manager.IsEnable = true;
            manager.AddStep(5, "onGachaResult",
                new System.Collections.Generic.List<ICondition> { new CanHeroEvolveCondition("nobody") },
                new System.Collections.Generic.List<IDataFaker>(), new System.Collections.Generic.List<IAction> { new CancelMaskAction() });
            Assert.False(manager.UpdateIntro("onGachaResult"));
            Assert.False(manager.IsMainStepFinished());
        }
    
        [Fact]
        public void TowerHintShowsTheBuffTooltipWhilePressed()
        {
            SkipTutorial();
            EnterTown();
            Tap("TowerButton");
            Pump(() => Host.Find("UITowerDifficultMenu/gridRoot/listItem(Clone)") != null, "the difficulties");
            Tap("enterButton");
            Pump(() => Host.Find("UITowerThemeMenu") != null, "the tower theme");
            Tap("closeButton");
            // The first tower that has buffs is written into both gamers, the server copy while
            // holding Game.World's lock, so reopening the tower shows its buff hint.
            int buffed = SourceCache<TowerSource>.GetSourceList().First(t => t.BuffList.Count > 0).TowerID;
            lock (Game.World) ServerGamer.TowerData.TowerID = LocalCache.Gamer.TowerData.TowerID = buffed;
            Tap("TowerButton");
            Pump(() => Host.Find("UITowerLevelMenu/HintLabel") != null && Label("UITowerLevelMenu/HintLabel") != string.Empty, "the buff hint");
            string buff = Label("UITowerLevelMenu/HintLabel");

            // The tooltip follows the press itself, so OnPress true and false are sent through
            // UICamera.Notify rather than a tap.
            UICamera.Notify(Host.Find("UITowerLevelMenu/HintLabel"), "OnPress", true);
            Pump(() => Host.Find("PopSubInfoMenu") != null, "the tooltip");
            Assert.Equal(buff, Label("PopSubInfoMenu/LabelName"));
            Assert.NotEqual(string.Empty, Label("PopSubInfoMenu/LabelDesc"));
            UICamera.Notify(Host.Find("UITowerLevelMenu/HintLabel"), "OnPress", false);
            Pump(() => Host.Find("PopSubInfoMenu") == null, "the tooltip closed");
        }
    }
}
