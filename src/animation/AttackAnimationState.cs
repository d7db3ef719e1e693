/*
 * Attack state that plays an attack clip once per entry and switches to an idle clip at its end.
 * It speeds the attack up so it fits the time a turn allows after turn scaling. Entering and
 * restoring both replay the attack; pausing and exiting pause both clips.
 */
using System;
using animation.anims;
using UnityEngine;

namespace animation
{
    public class AttackAnimationState : BaseAnimationState
    {
        //攻击动作
        private IAnim attackAnim;
        //下一次攻击的待机动作
        private IAnim attackIdleAnim;
        private float actualTime;

        public AttackAnimationState(AnimationStateMachine owner,
                                    Transform animOwner,
                                    IAnim attackAnim,
                                    IAnim idleAnim,
                                    int totalTurn,
                                    float timePerturn,
                                    bool persistant = false)
            : base(owner, animOwner, totalTurn, timePerturn, persistant)
        {
            this.attackAnim = attackAnim;
            this.attackIdleAnim = idleAnim;
            attackAnim.setWrapMode(WrapMode.Once);
            attackAnim.setWrapMode(WrapMode.Once);
            // The event at 1f marks the end of the clip and hands over to the idle animation.
            attackAnim.AddLastingEvent(1f, AttackAnimOver);
        }

        // 攻击动作播放完毕，播放下一次攻击的待机动作
        private void AttackAnimOver()
        {
            if (attackAnim != null)
            {
                attackAnim.pause();
            }

            if (attackIdleAnim != null)
            {
                attackIdleAnim.play();
            }
        }

        protected override void doOnPause()
        {
            if (attackAnim != null)
            {
                attackAnim.pause();
            }

            if (attackIdleAnim != null)
            {
                attackIdleAnim.pause();
            }
        }

        protected override void doOnRestore()
        {
            // Turn scale divides the base time, e.g. _timeTotal 2 at turnScale 2 leaves 1.
            float actualTotalTime = _timeTotal / turnScale;
            AdjustAnimSpeed(actualTotalTime);

            if (attackIdleAnim != null && attackIdleAnim.isPlaying())
            {
                attackIdleAnim.pause();
            }

            if (attackAnim != null)
            {
                attackAnim.play();
            }
        }

        protected override void doOnEnter()
        {
            doOnRestore();
        }

        protected override void doOnEachTurn(int turn)
        {
            // Just play forever.
        }

        protected override void doOnExit()
        {
            doOnPause();
        }

        private void AdjustAnimSpeed(float actualTotalTime)
        {
            // Uses the shorter of the base and scaled times, so a turn scale below 1 never slows
            // the attack. If that time is shorter than the clip, speed is clip time divided by
            // that time: a 1.5s clip given 1s plays at 1.5. Otherwise it plays at normal speed.
            float speedExpected = Mathf.Min(_timeTotal, actualTotalTime);
            actualTime = actualTotalTime;
            if (speedExpected < attackAnim.getTotalTime())
            {
                attackAnim.setSpeed(attackAnim.getTotalTime() / speedExpected);
            }
            else
            {
                attackAnim.setSpeed(1f);
            }
        }

        public override void setTurnScale(float turnScale)
        {
            base.setTurnScale(turnScale);
            float actualTotalTime = _timeTotal / turnScale;
            AdjustAnimSpeed(actualTotalTime);
        }

        /// <summary>
        /// percent uses the same clip scale as the 1f end event, so 0.5 fires halfway through; a
        /// null handler is skipped when the event fires.
        /// </summary>
        public void AddAttackHandler(float percent, Action handleAttack)
        {
            float timePercent = percent;

            if (attackAnim != null)
            {
                attackAnim.AddLastingEvent(timePercent, () =>
                {
                    if (handleAttack != null)
                    {
                        handleAttack();
                    }
                });
            }
        }

    }
}
