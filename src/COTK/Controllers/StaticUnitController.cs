/*
 * Battle controller for a unit that never walks. It fills a state table indexed by
 * BattleUnitState, using an attacking idle state for IDLE and a patrol state for both ATTACK and
 * READY. On an aura trigger it plays a staggered spread effect, then notifies listeners and
 * resumes.
 */
using System;
using COTK.Models;
using efx;
using model;
using OBRONEX.BattleModel;

namespace COTK.Controllers
{
	public class StaticUnitController : HeroController
	{
        public StaticUnitController(HeroUnitModel model):base(model)
		{
			this.root = model.getRoot ();
            this.battleUnit = model;

			// The table is sized by the enum's value count and indexed by casting, so
			// BattleUnitState values must run contiguously from zero.
			int num = Enum.GetValues (typeof(BattleUnitState)).Length;
			states = new IBattleState[num];
			active = true;

			states [(int)BattleUnitState.IDLE] = new StaticAttackState(this, BattleUnitState.IDLE);
            states[(int)BattleUnitState.BEATTACK] = new BeAttackedState(this);
            states[(int)BattleUnitState.ATTACK] = new PatrolState(this, BattleUnitState.ATTACK);
            states[(int)BattleUnitState.DIE] = new DieState(this);
			states [(int)BattleUnitState.SKILL_SHOW] = new SkillShowState (this);
			states [(int)BattleUnitState.SKILL] = new SkillState (this);
            // READY reuses the same PatrolState instance as ATTACK, so the two states share
            // anything that object keeps.
            states[(int)BattleUnitState.READY] = states[(int)BattleUnitState.ATTACK];
            states [(int)BattleUnitState.RUNAWAY] = new CYMEZO.Controllers.RunAwayState (this);
            states[(int)BattleUnitState.CHEER] = new IdleState(this);
        }

        /// <summary>
        /// Parks the unit in IDLE, then queues an AuraSpreadEffect whose last argument grows by 0.5
        /// for each AuraSpreadEffect already counted: two give 1.0. When the effect fires, it
        /// raises AURA_TRIGGERED with the aura name.
        /// </summary>
        protected override void OnAuraTrigger(Action triggerCallback, string auraName)
        {
            heroModel.setState(BattleUnitState.IDLE);

            int totalCount = GameManager.getInstance().getEfxManager().GetEffectCount<AuraSpreadEffect>();

            GameManager.getInstance().getEfxManager().addEffect(new AuraSpreadEffect(this.root,() =>
            {
                BattleEvent evt = new BattleEvent(BattleEventType.AURA_TRIGGERED);
                evt.AddArg(auraName);
                this.heroModel.character.NotifyAll(evt);

                // Only with a callback does the unit return to READY before the callback runs;
                // without one it stays IDLE.
                if (triggerCallback != null)
                {
                    heroModel.setState(BattleUnitState.READY);
                    triggerCallback();
                }

            }, totalCount * 0.5f));

        }

        public override void act()
        {
            base.act();
        }
    }
}
