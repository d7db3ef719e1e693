/*
 * The battle model's base pieces: a unit that can be hit (IBattleUnit), the damage it takes and
 * the attribute modifiers a character carries (chains add them as amplifiers).
 */
using UnityEngine;

namespace OBRONEX.BattleModel
{
    public enum DamageType
    {
        PHYSICAL,
        SPELL,
        CURE
    }

    /// <summary>
    /// One hit: its kind and amount. A CURE raises HP by damageValue, any other kind lowers it.
    /// </summary>
    public class Damage
    {
        public DamageType damageType;
        public int damageValue;

        public Damage(DamageType damageType, int damageValue)
        {
            this.damageType = damageType;
            this.damageValue = damageValue;
        }
    }

    /// <summary>
    /// Changes an attribute value.
    /// </summary>
    public interface IAttrModifier
    {
        int Modify(int value);
    }

    /// <summary>
    /// value * factor + offset; order ranks modifiers applied to the same attribute.
    /// </summary>
    public class LinearModifier : IAttrModifier
    {
        public int order;
        public float factor;
        public int offset;

        public LinearModifier(int order, float factor, int offset)
        {
            this.order = order;
            this.factor = factor;
            this.offset = offset;
        }

        public int Modify(int value)
        {
            return (int)(value * factor) + offset;
        }
    }

    /// <summary>
    /// A unit on the battlefield, identified by id and placed by its root transform.
    /// </summary>
    public abstract class IBattleUnit
    {
        protected int id;
        public Transform root;

        public IBattleUnit(int id, Transform trans)
        {
            this.id = id;
            this.root = trans;
        }

        public abstract int getHP();
        public abstract void setHP(int v);
        public abstract int getTotalHP();
        public abstract void setTotalHP(int totalHP);
        public abstract bool isActive();
        public abstract Transform getRoot();
        public abstract Vector3 getPosition();
        public abstract Vector3 getRenderPosition();
        public abstract Transform getRenderLayer();
        public abstract float getUnitSize();
        public abstract void onDamage(Damage damage, IBattleUnit attacker);
    }
}
