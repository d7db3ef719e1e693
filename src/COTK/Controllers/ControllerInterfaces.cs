/*
 * Controller contracts: callbacks for animation state changes, attack resolution and destruction,
 * and interfaces for login, acting, bullets, mouse input over raycast hits, payment and per-unit
 * updates.
 */
using UnityEngine;

namespace COTK.Controllers
{
    public delegate void AnimationStateSetter(animation.BaseAnimationState state);

    public delegate void DealAttack();

    public delegate void OnDestory();

    public interface IAccount {
        void login();
    }

    public interface IBehavior {
        void act();
    }

    public interface IBulletBehavior : IBehavior {
        void onDamage();
        void addOnDestory(OnDestory onDestory);
        /// <summary>
        /// new hides IBehavior.act; one public act method satisfies both, while explicit
        /// implementations let them differ.
        /// </summary>
        new void act();
    }

    public interface IMouseListener {
        void onDown(Vector2 clickPoint, Vector3 hitPoint);
        void onRelease(Vector2 clickPoint, Vector3 hitPoint);
        bool isActive(RaycastHit[] hits);
        bool updateMouse(Vector2 mousePoint, Vector3 hitPoint);
        bool isTarget(Transform t);
        void onGameEvent(global::model.GameEvent evt);
    }

    public interface IPayInterface {
        void pay(int amount);
    }

    public interface IUnitUpdater {
        void update(COTK.Models.HeroUnitModel owner);
    }
}
