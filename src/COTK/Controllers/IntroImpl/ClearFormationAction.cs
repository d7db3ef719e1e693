/*
 * Tutorial action that clears one formation slot in the cached gamer's data, given by line index
 * and position.
 */
using OBRONEX.IntroSystem;
using COTK.IntroImpl;
using model;

namespace COTK.Controllers.IntroImpl
{
    public class ClearFormationAction : IAction
    {
        private int _lineIndex;
        private int _pos;


        public ClearFormationAction(int lineIdx, int pos)
        {
            _lineIndex = lineIdx;
            _pos = pos;
        }
        public void act()
        {
            var hero = HeroHelper.FormationGetHero(LocalCache.Gamer, _lineIndex, _pos);
            if (hero != null)
            {
                HeroHelper.FormationRemoveHero(LocalCache.Gamer, hero);
            }
 
            // Runs whether or not a hero was found, so an empty slot still lets the tutorial
            // advance.
            GameManager.getInstance().introductionManager.OnActionFinished(this);
           
        }
    }
}
