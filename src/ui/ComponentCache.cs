/*
 * Pools the list cells that many screens show (HeroHeadComponent, EquipItemComponent). Take hands
 * out a pooled cell of type T, or a new copy of the prefab named after T, placed under parent at
 * the origin with unit scale; Pool takes a cell back, hides it and keeps it for the next Take.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ui
{
    public class ComponentCache
    {
        public const string PREFAB_PATH = "prefabs/menuRes/";

        private static ComponentCache instance;

        private Dictionary<Type, Queue<GameObject>> pools = new Dictionary<Type, Queue<GameObject>>();

        public static ComponentCache GetInstance()
        {
            if (instance == null)
            {
                instance = new ComponentCache();
            }
            return instance;
        }

        public T Take<T>(GameObject parent, string name = null) where T : Component
        {
            GameObject go = null;
            Queue<GameObject> pool;
            if (pools.TryGetValue(typeof(T), out pool))
            {
                // Cells destroyed with their old parent are skipped.
                while (go == null && pool.Count > 0)
                {
                    go = pool.Dequeue();
                }
            }
            if (go == null)
            {
                go = UnityEngine.Object.Instantiate(Resources.Load(PREFAB_PATH + typeof(T).Name)) as GameObject;
            }
            if (!string.IsNullOrEmpty(name))
            {
                go.name = name;
            }
            go.transform.parent = parent == null ? null : parent.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.SetActive(true);
            return go.GetComponent<T>();
        }

        public void Pool<T>(GameObject go) where T : Component
        {
            if (go == null)
            {
                return;
            }
            Queue<GameObject> pool;
            if (!pools.TryGetValue(typeof(T), out pool))
            {
                pool = new Queue<GameObject>();
                pools[typeof(T)] = pool;
            }
            go.SetActive(false);
            go.transform.parent = null;
            pool.Enqueue(go);
        }
    }
}
