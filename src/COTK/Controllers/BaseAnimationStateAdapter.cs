/*
 * Makes the animation states of one unit's model, one per BattleUnitState, on the unit's state
 * machine: IDLE, READY, ATTACK_IDEL and WALK loop, the others play once. Each lasts the turns
 * given to Init for it (DEFAULT_TURNS otherwise), timePerTurn seconds a turn.
 */
using System;
using System.Collections.Generic;
using animation;
using COTK.Models;
using model;
using modelFactory;

namespace COTK.Controllers
{
    public class BaseAnimationStateAdapter
    {
        public const int DEFAULT_TURNS = 30;
        private static readonly BattleUnitState[] LOOPING = { BattleUnitState.IDLE, BattleUnitState.READY, BattleUnitState.ATTACK_IDEL, BattleUnitState.WALK };

        private readonly AnimationStateMachine stateMachine;
        private readonly HeroUnitModel unit;
        private readonly AnimationStateSetter stateSetter;
        private readonly float timePerTurn;
        private readonly HeroConfig config;
        private readonly Dictionary<BattleUnitState, BaseAnimationState> states = new Dictionary<BattleUnitState, BaseAnimationState>();

        public BaseAnimationStateAdapter(AnimationStateMachine stateMachine, HeroUnitModel unit, AnimationStateSetter stateSetter, float timePerTurn, HeroConfig config = null)
        {
            this.stateMachine = stateMachine;
            this.unit = unit;
            this.stateSetter = stateSetter;
            this.timePerTurn = timePerTurn;
            this.config = config;
        }

        /// <summary>
        /// Builds the states; turns gives the length of some of them, null keeps the default.
        /// </summary>
        public void Init(IDictionary<BattleUnitState, int> turns)
        {
            states.Clear();
            UnityEngine.Transform owner = unit != null ? unit.getRoot() : null;
            foreach (BattleUnitState s in Enum.GetValues(typeof(BattleUnitState)))
            {
                int n;
                if (turns == null || !turns.TryGetValue(s, out n))
                    n = DEFAULT_TURNS;
                states[s] = new TurnAnimationState(stateMachine, owner, n, timePerTurn, Array.IndexOf(LOOPING, s) >= 0);
            }
        }

        public BaseAnimationState getState(BattleUnitState state)
        {
            BaseAnimationState s;
            states.TryGetValue(state, out s);
            if (s != null && stateSetter != null)
                stateSetter(s);
            return s;
        }

        public HeroConfig getConfig()
        {
            return config;
        }
    }
}
