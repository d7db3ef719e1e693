/*
 * Builds a hero display for the screens: the "prefabs/heroDetail" prefab under a new "hero" root,
 * whose UIHeroDetail is set up with the hero (or model config) and loads the 3-D model.
 */
using UnityEngine;
using model;
using model.hero;
using utils;

namespace modelFactory
{
    /// <summary>
    /// Builds a hero display under the caller's parent. createDetail makes an empty root at the
    /// parent's origin with unit scale, instantiates the detail prefab beneath it and applies the
    /// layer. Each createHero overload then hands its arguments to that prefab's UIHeroDetail and
    /// returns the root.
    /// </summary>
    public class NMainUnitFactory
    {
        public const string HERO_DETAIL = "prefabs/heroDetail";

        private UIHeroDetail createDetail(Transform parent, int layer, out Transform root)
        {
            root = new GameObject("hero").transform;
            root.parent = parent;
            root.localPosition = Vector3.zero;
            root.localScale = Vector3.one;
            GameObject detail = Object.Instantiate(Resources.Load(HERO_DETAIL)) as GameObject;
            detail.transform.parent = root;
            detail.transform.localPosition = Vector3.zero;
            detail.transform.localScale = Vector3.one;
            // This runs only after the detail is parented under root, so the detail is already
            // part of the subtree that setLayer is given.
            SetLayers.setLayer(root, layer);
            return detail.GetComponent<UIHeroDetail>();
        }

        /// <summary>
        /// This overload takes a HeroContainer. Every option is forwarded unchanged to setHero,
        /// including renderQueue (3000 by default) and the auto-move range of 5 to 10 seconds.
        /// </summary>
        public Transform createHero(HeroContainer container, Transform parent, int layer, float size, bool showUI, int uiDepth, bool isTurn,
            HeroModelCreateDone onDone = null, BattleUnitState baseState = BattleUnitState.IDLE, bool isAutoMove = false,
            float minMoveTime = 5.0f, float maxMoveTime = 10.0f, bool showEmptyStar = false, bool bindEvent = false, int renderQueue = 3000)
        {
            Transform root;
            UIHeroDetail detail = createDetail(parent, layer, out root);
            detail.setHero(container, layer, size, showUI, uiDepth, isTurn, onDone, baseState, isAutoMove, minMoveTime, maxMoveTime,
                showEmptyStar, bindEvent, renderQueue);
            return root;
        }

        public Transform createHero(HeroConfig config, Transform parent, int layer, float size, bool isTurn,
            HeroModelCreateDone onDone = null, BattleUnitState baseState = BattleUnitState.IDLE)
        {
            Transform root;
            UIHeroDetail detail = createDetail(parent, layer, out root);
            // This setHero overload takes only layer, size, turn, callback and base state, so the
            // container overload's display options have no counterpart here.
            detail.setHero(config, layer, size, isTurn, onDone, baseState);
            return root;
        }
    }
}
