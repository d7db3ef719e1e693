/*
 * Tutorial action that highlights the button a step points at (a GuideLocator holding the target
 * name, else the object of that name) and finishes when the player taps it.
 */
using OBRONEX.IntroSystem;
using UnityEngine;

namespace COTK.IntroImpl
{
    public class GuideClickAction : IAction
    {
        private string target;
        private IntroductionManager introManager;

        public GuideClickAction(string target, IntroductionManager introMgr)
        {
            this.target = target;
            this.introManager = introMgr;
        }

        public void act()
        {
            GameObject button = null;
            foreach (GuideLocator locator in Object.FindObjectsOfType<GuideLocator>())
            {
                if (locator.guideLocations.Contains(target))
                    button = locator.gameObject;
            }
            if (button == null)
                button = GameObject.Find(target);
            if (button == null)
            {
                introManager.OnActionFinished(this);
                return;
            }
            UIGuideManager.INSTANCE.SetClickButtonHighlight(button.transform, () => introManager.OnActionFinished(this), 1);
        }
    }
}
