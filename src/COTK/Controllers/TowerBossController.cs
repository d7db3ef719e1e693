/*
 * Tower boss controller that keeps the base-class construction, then swaps almost every state for
 * a do-nothing IdleState. The boss only turns toward negative x when ready and can cheer. Aura
 * events run their callback at once instead of playing a spread effect.
 */
using System;
using model;

namespace COTK.Controllers
{
    public class TowerBossController : StaticUnitController
    {
        public TowerBossController(COTK.Models.HeroUnitModel heroUnit)
            : base(heroUnit)
        {
            // These assignments overwrite the table the base constructor filled; only READY and
            // CHEER get behaviour of their own.
            this.states[(int)BattleUnitState.IDLE] = new IdleState(this);
            this.states[(int)BattleUnitState.BEATTACK] = new IdleState(this);
            this.states[(int)BattleUnitState.ATTACK] = new IdleState(this);
            this.states[(int)BattleUnitState.DIE] = new IdleState(this);
            this.states[(int)BattleUnitState.SKILL_SHOW] = new IdleState(this);
            this.states[(int)BattleUnitState.SKILL] = new IdleState(this);
            this.states[(int)BattleUnitState.READY] = new TowerReadyState(this);
            this.states[(int)BattleUnitState.RUNAWAY] = new IdleState(this);
            this.states[(int)BattleUnitState.CHEER] = new CheerState(this);
        }

        public override void onEvent(GameEvent evt)
        {
            // Every event reaches the model's listeners first, whatever its name.
            heroModel.NotifyAll(evt);
            EventConstants eventName = evt.getName();
            switch (eventName)
            {
                case EventConstants.EVT_AURA:
                    if (evt.getArgs().Length > 0)
                    {
                        // The first argument must be an Action and an optional second one a
                        // string; other types make these casts throw.
                        Action action = (Action)evt.getArgs()[0];
                        string auraName = string.Empty;
                        if (evt.getArgs().Length > 1)
                        {
                            auraName = (string)evt.getArgs()[1];
                        }
                        action();
                    }
                    break;                
                default:
                    break;
            }
        }
    }

    public class TowerReadyState:ReadyState
    {
        public TowerReadyState(HeroController controller)
            : base(controller, BattleUnitState.IDLE)
        {
        }
        /// <summary>
        /// Runs the ReadyState entry first, then sets the facing, so the direction set here is the
        /// one that stays.
        /// </summary>
        public override void enterState()
        {
            base.enterState();
            // 面向左边
            owner.setDirection(-UnityEngine.Vector3.right);
        }
        /// <summary>
        /// Empty, so the ReadyState act never runs and the tower does nothing per tick while ready.
        /// </summary>
        public override void act()
        {
        }
    }
}
