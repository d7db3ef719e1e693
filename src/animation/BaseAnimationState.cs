/*
 * One state of an AnimationStateMachine, counted in turns: totalTurn turns of timePerturn seconds
 * (faster by turnScale). Each turn reached runs doOnEachTurn and the handlers added for it; after
 * the last turn a persistent state starts over and any other reports itself over to its machine.
 */
using System.Collections.Generic;
using animation.anims;
using UnityEngine;

namespace animation
{
    public delegate void ITurnHandler();

    public abstract class BaseAnimationState
    {
        protected AnimationStateMachine owner;
        protected Transform animOwner;
        protected int totalTurn;
        protected float timePerturn;
        /// <summary>
        /// Seconds of one full run, fixed here from totalTurn * timePerturn: 4 turns of 0.25 s give
        /// 1 s. turnScale leaves it as is, since act scales elapsed instead.
        /// </summary>
        protected float _timeTotal;
        protected float turnScale = 1f;
        protected StateStatus status = StateStatus.NOTACTIVATED;
        public bool isPersistant;
        public bool interruptable = true;
        public int priority;
        private float elapsed;
        /// <summary>
        /// The last turn whose logic has run; -1 means none yet, so turn 0 still fires on the first
        /// act.
        /// </summary>
        private int lastTurn = -1;
        /// <summary>
        /// Keys from 0 to totalTurn - 1 can fire, because act caps the turn there; handlers under
        /// any other key never run.
        /// </summary>
        private readonly Dictionary<int, List<ITurnHandler>> turnLogics = new Dictionary<int, List<ITurnHandler>>();

        public BaseAnimationState(AnimationStateMachine owner, Transform animOwner, int totalTurn, float timePerturn, bool persistant)
        {
            this.owner = owner;
            this.animOwner = animOwner;
            this.totalTurn = totalTurn;
            this.timePerturn = timePerturn;
            this.isPersistant = persistant;
            _timeTotal = totalTurn * timePerturn;
        }

        public Transform getAnimationOwner()
        {
            return animOwner;
        }

        public StateStatus getStatus()
        {
            return status;
        }

        public int getTotalTurn()
        {
            return totalTurn;
        }

        public void addTurnLogic(int turn, ITurnHandler handler)
        {
            List<ITurnHandler> list;
            if (!turnLogics.TryGetValue(turn, out list))
                turnLogics[turn] = list = new List<ITurnHandler>();
            // Several handlers may share a turn and run in the order they were added.
            list.Add(handler);
        }

        public virtual void setTurnScale(float turnScale)
        {
            this.turnScale = turnScale;
        }

        public void onEnter()
        {
            // Resetting here makes a re-entered state replay every turn from 0.
            elapsed = 0;
            lastTurn = -1;
            status = StateStatus.RUNNING;
            doOnEnter();
        }

        public void onExit()
        {
            status = StateStatus.OVER;
            doOnExit();
        }

        public void pause()
        {
            if (status == StateStatus.RUNNING)
            {
                status = StateStatus.PAUSED;
                doOnPause();
            }
        }

        public void restore()
        {
            if (status == StateStatus.PAUSED)
            {
                status = StateStatus.RUNNING;
                doOnRestore();
            }
        }

        public void act()
        {
            // A paused or ended state does not add to elapsed, so a pause freezes its progress.
            if (status != StateStatus.RUNNING)
                return;
            // turnScale multiplies frame time: at 2, a 1 s state ends after 0.5 s of real time.
            elapsed += Time.deltaTime * turnScale;
            // With timePerturn 0.5 and totalTurn 3, elapsed 1.2 gives turn 2 and elapsed 1.6 is
            // capped to 2. A timePerturn of zero or less jumps straight to the last turn.
            int turn = timePerturn > 0 ? Mathf.Min(totalTurn - 1, (int)(elapsed / timePerturn)) : totalTurn - 1;
            // A long frame can cross several turns, so each skipped turn runs in order. The loop
            // stops once a handler moves the state out of RUNNING.
            while (lastTurn < turn && status == StateStatus.RUNNING)
            {
                lastTurn++;
                doOnEachTurn(lastTurn);
                List<ITurnHandler> list;
                if (turnLogics.TryGetValue(lastTurn, out list))
                    foreach (ITurnHandler h in list.ToArray())
                        h();
            }
            // elapsed, not the turn, decides the end: the last turn starts at (totalTurn - 1) *
            // timePerturn, but the state lasts the whole _timeTotal.
            if (status == StateStatus.RUNNING && elapsed >= _timeTotal)
            {
                if (isPersistant)
                {
                    // A persistent state starts over from turn 0, and any time past _timeTotal is
                    // dropped.
                    elapsed = 0;
                    lastTurn = -1;
                }
                else
                {
                    owner.onCurrentStateOver(this);
                    // The owner may already have exited this state or re-entered it, so OVER is
                    // set only if it is still running.
                    if (status == StateStatus.RUNNING)
                        status = StateStatus.OVER;
                }
            }
        }

        protected virtual void doOnEnter() { }
        protected virtual void doOnExit() { }
        protected virtual void doOnPause() { }
        protected virtual void doOnRestore() { }
        protected virtual void doOnEachTurn(int turn) { }
    }

    /// <summary>
    /// A state with no clip of its own: it only counts its turns.
    /// </summary>
    public class TurnAnimationState : BaseAnimationState
    {
        public TurnAnimationState(AnimationStateMachine owner, Transform animOwner, int totalTurn, float timePerturn, bool persistant)
            : base(owner, animOwner, totalTurn, timePerturn, persistant)
        {
        }
    }
}
