/*
 * Tutorial action that hides the guide's black mask and reports itself finished straight away.
 */
using OBRONEX.IntroSystem;
using COTK.IntroImpl;
using model;

namespace COTK.Controllers.IntroImpl
{
    public class CancelMaskAction : IAction
    {
        public CancelMaskAction()
        {
        }

        public void act()
        {
            UIGuideManager.INSTANCE.HideBlackMask();
            GameManager.getInstance().introductionManager.OnActionFinished(this);
        }
    }
}
