/*
 * Tutorial action that pauses or resumes the running battle environment, chosen at construction,
 * then reports itself finished to the introduction manager.
 */
using UnityEngine;
using OBRONEX.IntroSystem;
using model;

namespace COTK.Controllers.IntroImpl
{
    public class BattlePauseOrRestore : IAction
    {
        private bool _pause;
        public BattlePauseOrRestore(bool pause)
        {
            _pause = pause;
        }

        public void act()
        {
            // With no battle manager or environment nothing happens, and OnActionFinished is not
            // called.
            if (GameManager.getInstance().battleManager != null &&
                GameManager.getInstance().battleManager.battleEnvironment)
            {
                if (_pause)
                {
                    GameManager.getInstance().battleManager.battleEnvironment.Pause();
                }
                else
                {
                    GameManager.getInstance().battleManager.battleEnvironment.Restore();
                }
                GameManager.getInstance().introductionManager.OnActionFinished(this);
            }
        }
    }
}
