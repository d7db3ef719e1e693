/*
 * The states a HeroController runs. Each knows its controller (owner) and the BattleUnitState it
 * stands for. Being hit, a skill and its show pass back to READY after one act; dying stops the
 * unit; ready and cheering units face the enemy side.
 */
using COTK.Models;
using model;
using UnityEngine;

namespace COTK.Controllers
{
    /// <summary>
    /// HeroController.changeState calls exitState on the state being left before enterState on the
    /// next one, and HeroController.act calls act only while the controller is active and holds a
    /// state.
    /// </summary>
    public interface IBattleState
    {
        void enterState();
        void act();
        void exitState();
    }

    public class BattleState : IBattleState
    {
        /// <summary>
        /// The controller whose model and facing these states read and change.
        /// </summary>
        protected HeroController owner;
        /// <summary>
        /// The BattleUnitState this object stands for, returned by getState.
        /// </summary>
        protected BattleUnitState state;

        public BattleState(HeroController owner, BattleUnitState state)
        {
            this.owner = owner;
            this.state = state;
        }

        public BattleUnitState getState()
        {
            return state;
        }

        /// <summary>
        /// The base versions do nothing, so a state overrides only the steps it needs.
        /// </summary>
        public virtual void enterState()
        {
        }

        public virtual void act()
        {
        }

        public virtual void exitState()
        {
        }

        /// <summary>
        /// Attackers face +x, defenders -x.
        /// </summary>
        protected void FaceEnemy()
        {
            owner.setDirection(owner.getModel().getGameSide() == GameSide.defencer ? -Vector3.right : Vector3.right);
        }
    }

    public class IdleState : BattleState
    {
        public IdleState(HeroController owner)
            : base(owner, BattleUnitState.IDLE)
        {
        }
    }

    /// <summary>
    /// Facing the enemy on entry also holds for PatrolState and StaticAttackState, which inherit
    /// this class and add nothing.
    /// </summary>
    public class ReadyState : BattleState
    {
        public ReadyState(HeroController owner, BattleUnitState state)
            : base(owner, state)
        {
        }

        public override void enterState()
        {
            FaceEnemy();
        }
    }

    public class CheerState : BattleState
    {
        public CheerState(HeroController owner)
            : base(owner, BattleUnitState.CHEER)
        {
        }

        public override void enterState()
        {
            FaceEnemy();
        }
    }

    public class PatrolState : ReadyState
    {
        public PatrolState(HeroController owner, BattleUnitState state)
            : base(owner, state)
        {
        }
    }

    public class StaticAttackState : ReadyState
    {
        public StaticAttackState(HeroController owner, BattleUnitState state)
            : base(owner, state)
        {
        }
    }

    public class BeAttackedState : BattleState
    {
        public BeAttackedState(HeroController owner)
            : base(owner, BattleUnitState.BEATTACK)
        {
        }

        /// <summary>
        /// On the first act after a hit, the model is sent back to READY, so a hit lasts one act of
        /// the controller.
        /// </summary>
        public override void act()
        {
            owner.getModel().setState(BattleUnitState.READY);
        }
    }

    public class DieState : BattleState
    {
        public DieState(HeroController owner)
            : base(owner, BattleUnitState.DIE)
        {
        }

        public override void enterState()
        {
            // Marking the controller inactive means HeroController.act skips every later act for
            // this unit until setActive(true) is called again.
            owner.setActive(false);
        }
    }

    public class SkillShowState : BattleState
    {
        public SkillShowState(HeroController owner)
            : base(owner, BattleUnitState.SKILL_SHOW)
        {
        }

        /// <summary>
        /// A skill takes two acts: SKILL_SHOW moves the model to SKILL, and SkillState's act then
        /// moves it to READY.
        /// </summary>
        public override void act()
        {
            owner.getModel().setState(BattleUnitState.SKILL);
        }
    }

    public class SkillState : BattleState
    {
        public SkillState(HeroController owner)
            : base(owner, BattleUnitState.SKILL)
        {
        }

        public override void act()
        {
            owner.getModel().setState(BattleUnitState.READY);
        }
    }
}

namespace CYMEZO.Controllers
{
    /// <summary>
    /// The unit turns its back on the enemy.
    /// </summary>
    public class RunAwayState : COTK.Controllers.BattleState
    {
        public RunAwayState(COTK.Controllers.HeroController owner)
            : base(owner, model.BattleUnitState.RUNAWAY)
        {
        }

        public override void enterState()
        {
            // This is the reverse of FaceEnemy: a defender turns to +x and an attacker to -x, so
            // each side faces away from the other.
            owner.setDirection(owner.getModel().getGameSide() == model.GameSide.defencer ? UnityEngine.Vector3.right : -UnityEngine.Vector3.right);
        }
    }
}
