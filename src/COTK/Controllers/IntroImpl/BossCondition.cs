using OBRONEX.IntroSystem;
using model;

namespace COTK.Controllers.IntroImpl
{
    /// <summary>
    /// Tutorial condition that matches on entering the last scene of a given battle, when that
    /// battle has been played at most once. The step argument is ignored.
    /// </summary>
    public class BossCondition : ICondition
    {
        private int battleID = 0;
        public BossCondition(int battleID)
        {
            this.battleID = battleID;
        }

        public bool match(int step, string UIID)
        {
            
            if (LocalCache.battleData != null && LocalCache.battleData.history != null &&
                GameManager.getInstance().battleManager != null &&
                LocalCache.battleData.battleMaps.Length == GameManager.getInstance().battleManager.CurrentScene + 1 &&
                UIID == COTK.IntroImpl.IntroductionConstants.ON_SCENE_ENTER &&
                LocalCache.battleData.battleID == battleID &&
                LocalCache.battleData.history.TotalTimes <= 1)
            {
                return true;
            }
            return false;
        }

        public void onConditionOver()
        {
        }
    }
}
