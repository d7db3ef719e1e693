/*
 * The fighting character behind a battle unit: the attribute modifiers added to it (chain buffs
 * add amplifiers) and the observers told of its events.
 */
using System;
using System.Collections.Generic;
using model;
using OBRONEX.BattleModel;

namespace COTK.Models
{
    public class Character
    {
        public readonly List<AttrModifierPair> amplifiers = new List<AttrModifierPair>();
        private readonly List<AttrModifierPair> temporaries = new List<AttrModifierPair>();
        public readonly List<Action<GameEvent>> observers = new List<Action<GameEvent>>();

        /// <summary>
        /// Adds a modifier to the attribute at attrIndex; a temporary one is dropped by
        /// ClearTemporary.
        /// </summary>
        public void AddAttributeAmplifier(int attrIndex, IAttrModifier modifier, bool temporary)
        {
            AttrModifierPair pair = new AttrModifierPair { attrIndex = attrIndex, modifier = modifier };
            amplifiers.Add(pair);
            if (temporary)
                temporaries.Add(pair);
        }

        public void ClearTemporary()
        {
            amplifiers.RemoveAll(temporaries.Contains);
            temporaries.Clear();
        }

        /// <summary>
        /// base value through every modifier of that attribute in the order they were added.
        /// </summary>
        public int GetAttribute(int attrIndex, int baseValue)
        {
            int v = baseValue;
            foreach (AttrModifierPair p in amplifiers)
                if (p.attrIndex == attrIndex)
                    v = p.modifier.Modify(v);
            return v;
        }

        public void NotifyAll(GameEvent evt)
        {
            foreach (Action<GameEvent> o in observers.ToArray())
                o(evt);
        }
    }
}
