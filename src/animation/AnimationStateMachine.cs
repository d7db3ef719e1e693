/*
 * Runs one animation state at a time for an owner Transform and keeps a queue of pending states.
 * changeState replaces the current state outright. insertNextState lets a state of higher or equal
 * priority interrupt and parks the interrupted one at the front of the queue. onCurrentStateOver
 * pulls the next queued state when the current one reports it is done. Enter and exit listeners
 * hear of each switch, pause and restore freeze and resume the current state, and act forwards
 * each tick to it while running.
 */
using System;
using System.Collections.Generic;
using animation.anims;
using UnityEngine;

namespace animation
{
    public delegate void OnStateOver(BaseAnimationState state);
    public delegate void OnStateEnter(BaseAnimationState state);
    public class AnimationStateMachine
    {
        /// <summary>
        /// Pending states, front first; interrupted states wait here, paused, until they are
        /// restored.
        /// </summary>
        protected LinkedList<BaseAnimationState> states = new LinkedList<BaseAnimationState>();
        protected BaseAnimationState currentState;
        protected bool _running = true;
        protected LinkedList<OnStateOver> overState = new LinkedList<OnStateOver>();
        protected LinkedList<OnStateEnter> enterState = new LinkedList<OnStateEnter>();
        protected Transform animOwner;
        protected StateStatus status;


        public AnimationStateMachine(Transform animOwner)
        {
            this.animOwner = animOwner;
        }

        public void addOnStateOver(OnStateOver stateOver)
        {
            overState.AddLast(stateOver);
        }

        public void addOnStateEnter(OnStateEnter stateEnter)
        {
            enterState.AddLast(stateEnter);
        }

        private void onStateEnter(BaseAnimationState state)
        {
        
            foreach (OnStateEnter onState in enterState)
            {
                onState(state);
            }
        }


        private void onStateExit(BaseAnimationState state)
        {

            foreach (OnStateOver onState in overState)
            {
                onState(state);
            }
        }


        public BaseAnimationState getCurrentState()
        {
            return currentState;
        }

        private void enterNextState(BaseAnimationState animState)
        {
            this.currentState = animState;
            if (animState != null)
            {
                // Listeners are told before the state's own onEnter runs.
                onStateEnter(animState);
                animState.onEnter();
            }
        }


        private void exitCurrentState()
        {
            if (currentState != null)
            {
                // currentState is cleared after onExit and before the listeners run, so exit
                // listeners see no current state.
                BaseAnimationState tmpState = currentState;
                tmpState.onExit();
                currentState = null;
                onStateExit(tmpState);
            }
        }


        // 所有的动作切换都应该只发生在这里
        // 监听当前动作结束事件，执行下一个动作（进入）
        public void onCurrentStateOver(BaseAnimationState state)
        {
            // Ignores reports from a state that is no longer current, such as one already replaced
            // by changeState.
            if (currentState == state)
            {
                if (currentState != null)
                {
                    exitCurrentState();
                }

                if (states.Count > 0)
                {
                    BaseAnimationState nextState = states.First.Value;
                    states.RemoveFirst();
                    this.currentState = nextState;
                    if (currentState != null)
                    {
                        // A queued state that was paused by an interruption resumes where it
                        // stopped and fires no enter listeners; others are entered fresh.
                        if (currentState.getStatus() == StateStatus.PAUSED)
                        {
                            currentState.restore();
                        }
                        else
                        {
                            enterNextState(currentState);
                        }
                    }
                }

            }
        }


        public void pause()
        {
            // Guarded by _running, so repeated pause or restore calls reach the state only once.
            if (_running)
            {
                _running = false;

                if (currentState != null)
                {
                    currentState.pause();
                }
            }
        }


        public void restore()
        {
            if (!_running)
            {
                _running = true;

                if (currentState != null)
                {
                    currentState.restore();
                }
            }
        }

        public bool changeState(BaseAnimationState nextState)
        {
            if (nextState != null && nextState != currentState)
            {
                // The old state is exited only if it belongs to this machine's owner; a state of
                // another owner is replaced without onExit.
                if (currentState != null && currentState.getAnimationOwner() == animOwner)
                {
                    exitCurrentState();
                }

                currentState = nextState;
                enterNextState(currentState);
            }
            else if(currentState != null)
            {
                // When nextState is null or already current, the current state's onEnter runs
                // again with no exit. The method always returns true.
                currentState.onEnter();
            }

            return true;
        }



        // 由Animation driver 调用（ 第三方 ）
        public bool insertNextState(BaseAnimationState nextState)
        {
            if (nextState != null && nextState != currentState)
            {
                if (currentState != null && currentState.getAnimationOwner() == animOwner)
                {
                    // Interrupts only if the current state is running and interruptable and the
                    // new priority is at least as high. For example, priority 2 over 2 interrupts,
                    // while 1 over 2 is queued.
                    if (currentState.interruptable
                        && nextState.priority >= currentState.priority
                        && currentState.getStatus() == StateStatus.RUNNING)
                    {
                        // 插入状态优先级大于等于当前状态， 暂停当前状态，将当前状态推到顶，执行该状态， 
                        currentState.pause();

                        // A persistent state is removed first so it moves to the front instead of
                        // staying elsewhere in the queue; a non-persistent one already queued is
                        // not added twice.
                        if (currentState.isPersistant)
                        {
                            states.Remove(currentState);
                        }

                        if (!states.Contains(currentState))
                        {
                            states.AddFirst(currentState);
                        }

                        currentState = nextState;

                        enterNextState(nextState);
                    }
                    else
                    {
                        // 插入状态优先级小于当前状态， 将该状态推到顶，
                        if (nextState.isPersistant)
                        {
                            states.Remove(nextState);
                        }

                        // Otherwise the new state goes to the front of the queue and runs when the
                        // current one ends. A persistent one was removed just above, so it is not
                        // listed twice.
                        states.AddFirst(nextState);
                    }

                    return true;
                }
                else if (currentState == null)
                {
                    // 直接切换过去
                    enterNextState(nextState);
                    return true;
                }
            }

            // Returns false when the state is null or already current, or when the current state
            // belongs to another owner.
            return false;
        }

        public void act()
        {
            // Nothing runs while paused or without an owner.
            if (currentState != null && _running && animOwner != null)
            {
                currentState.act();
            }
        }
    }
}
