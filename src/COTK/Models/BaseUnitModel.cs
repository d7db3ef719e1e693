/*
 * Minimal battle unit. HP and total HP both start at 1000, the unit size is fixed at 0.5, and
 * position, render position, render layer and active state all come from the root transform.
 */
using UnityEngine;
using model;
using OBRONEX.BattleModel;
using COTK.Game;
namespace COTK.Models
{
    /// <summary>
    /// 单位自身基本信息数据结构 
    /// </summary>
public class BaseUnitModel : IBattleUnit
{
    private int _hp = 1000;
    private int _totalHP = 1000;

    public BaseUnitModel(int id, Transform trans)
        : base(id, trans)
    {
    }


    public override float getUnitSize()
    {
        return 0.5f;
    }


    public override int getHP()
    {
         return _hp;
    }

    public override void setHP(int v)
    {
        _hp = v;
    }

    public override int getTotalHP()
    {
        return _totalHP;
    }

    public override void setTotalHP(int totalHP)
    {
        this._totalHP = totalHP;
    }

    public override void onDamage(OBRONEX.BattleModel.Damage damage, IBattleUnit attacker)
    {
        // Any type other than CURE lowers HP and CURE raises it, with no clamping. 1000 minus 300
        // damage leaves 700, and a cure of 500 at 900 gives 1400, above the total.
        if (damage.damageType != OBRONEX.BattleModel.DamageType.CURE)//如果不是回复，就是伤害
        {
            this._hp -= damage.damageValue;
        }
        else
        {
            this._hp += damage.damageValue;
        }
    }

    public override Transform getRoot()
    {
        return this.root;
    }

    public override Vector3 getPosition()
    {
        return this.root.position;
    }

    public override Vector3 getRenderPosition()
    {
        return root.position;
    }

    public override Transform getRenderLayer()
    {
        return this.root;
    }

    public override bool isActive()
    {
        // Uses activeSelf, so a unit under an inactive parent still counts as active.
        return this.root.gameObject.activeSelf;
    }
}
}
