/*
 * Helpers for attribute types: a localized display name looked up by number, and an extension that
 * maps each AttributeType to a slot index.
 */
using UnityEngine;
using model;
using CYMEZO.Game;

namespace COTK.Helpers
{
    public static class AttributeHelpers
    {
        #region strings

        public static string GetAttributeName(int type)
        {
            // The key is ATTR followed by the number, so type 3 looks up ATTR3.
            return LanguageCache.Get("ATTR" + type);
        }

        #endregion

       public static int GetAttributeIndex(this AttributeType type)
       {
           // Listed types get fixed slots, for example PhysicalDefense 3 and SpellAttack 4; any
           // other type falls back to its enum value.
           switch (type)
           {
               case AttributeType.HitPoint: return 0;
               case AttributeType.MaxHitPoint:return 1;
               case AttributeType.PhysicalAttack: return 2;
               case AttributeType.SpellAttack:return 4;
               case AttributeType.SpellDefense:return 5;
               case AttributeType.PhysicalDefense:return 3;
               case AttributeType.PhysicalPenetration:return 6;
               case AttributeType.SpellPenetration:return 7;
               case AttributeType.HitChance:return 8;
               case AttributeType.DodgeChance:return 9;
               case AttributeType.CriticalChance:return 10;
               case AttributeType.HealingRatio:return 14;
               case AttributeType.CriticalDamage:return 12;
               default: return (int)type;
           }
       }
    }
}
