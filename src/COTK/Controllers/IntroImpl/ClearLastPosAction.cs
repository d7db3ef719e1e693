/*
 * Tutorial action that clears the UI data manager's last position by setting it to null, then
 * reports itself finished.
 */
using CYMEZO.UIData;
using OBRONEX.IntroSystem;
using COTK.IntroImpl;
using model;

namespace COTK.Controllers.IntroImpl
{
    public class ClearLastPosAction : IAction
    {
        public ClearLastPosAction()
        {
        }

        public void act()
        {
            UIDataManager.getInstance().setLastPos(null);
            GameManager.getInstance().introductionManager.OnActionFinished(this);
        }
    }
}
