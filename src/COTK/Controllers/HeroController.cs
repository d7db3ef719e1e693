/*
 * Runs a battle unit: a table of states indexed by BattleUnitState (filled by subclasses), the
 * one the unit is in, and the events sent to it. An aura event's callback runs through
 * OnAuraTrigger, which subclasses may stage with an effect.
 */
using System;
using COTK.Models;
using model;
using UnityEngine;

namespace COTK.Controllers
{
    public class HeroController
    {
        protected IBattleState[] states;
        protected IBattleState currentState;
        protected HeroUnitModel heroModel;
        protected HeroUnitModel battleUnit;
        protected Transform root;
        protected bool active;
        protected Vector3 direction = Vector3.right;

        public HeroController(HeroUnitModel model)
        {
            heroModel = model;
            model.setController(this);
        }

        public HeroUnitModel getModel()
        {
            return heroModel;
        }

        public bool isActive()
        {
            return active;
        }

        public void setActive(bool active)
        {
            this.active = active;
        }

        public Vector3 getDirection()
        {
            return direction;
        }

        public void setDirection(Vector3 direction)
        {
            this.direction = direction;
        }

        /// <summary>
        /// Leaves the current state and enters the one the table holds for state; a state with no
        /// entry leaves the unit without one.
        /// </summary>
        public void changeState(BattleUnitState state)
        {
            IBattleState next = states != null && (int)state < states.Length ? states[(int)state] : null;
            if (currentState != null)
                currentState.exitState();
            currentState = next;
            if (next != null)
                next.enterState();
        }

        public virtual void act()
        {
            if (active && currentState != null)
                currentState.act();
        }

        /// <summary>
        /// Tells the model's observers; an EVT_AURA event carries the callback (Action) and
        /// optionally the aura's name.
        /// </summary>
        public virtual void onEvent(GameEvent evt)
        {
            heroModel.NotifyAll(evt);
            if (evt.getName() == EventConstants.EVT_AURA && evt.getArgs().Length > 0)
            {
                string auraName = evt.getArgs().Length > 1 ? (string)evt.getArgs()[1] : string.Empty;
                OnAuraTrigger((Action)evt.getArgs()[0], auraName);
            }
        }

        protected virtual void OnAuraTrigger(Action triggerCallback, string auraName)
        {
            if (triggerCallback != null)
                triggerCallback();
        }
    }
}
