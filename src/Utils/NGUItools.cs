/*
 * Small helpers over NGUI objects: show or hide an object (optionally placing it at a depth z when
 * shown), tint sprites grey or back to a colour (the object's own sprite, or with its children;
 * also callable as GameObject extensions),
 * take an object from a cache root or copy it from a template, give a list's children back to the
 * cache root, and centre a grid of n items.
 */
using UnityEngine;

namespace utils
{
    public static class NGUItools
    {
        public static readonly Color GREY = new Color(0.4f, 0.4f, 0.4f, 1f);

        public static void ShowGameObject(GameObject go, bool isShow)
        {
            go.SetActive(isShow);
        }

        /// <summary>
        /// When shown, the object is also placed at local depth z.
        /// </summary>
        public static void ShowGameObject(GameObject go, bool isShow, float z)
        {
            go.SetActive(isShow);
            if (isShow)
            {
                Vector3 pos = go.transform.localPosition;
                go.transform.localPosition = new Vector3(pos.x, pos.y, z);
            }
        }

        public static void SpriteChangeToGrey(this GameObject go, bool withChildren = true)
        {
            SpriteChangeToColor(go, GREY, withChildren);
        }

        public static void SpriteChangeToColor(this GameObject go, Color color, bool withChildren = true)
        {
            if (withChildren)
            {
                foreach (UISprite sprite in go.GetComponentsInChildren<UISprite>(true))
                {
                    sprite.color = color;
                }
            }
            else
            {
                UISprite sprite = go.GetComponent<UISprite>();
                if (sprite != null)
                {
                    sprite.color = color;
                }
            }
        }

        /// <summary>
        /// Takes the first child of cacheRoot, or a new copy of prefab when the cache is empty. The
        /// object comes back active with all its parts and without a parent; the caller places it.
        /// </summary>
        public static GameObject getCacheChild(GameObject cacheRoot, GameObject prefab)
        {
            GameObject obj;
            if (cacheRoot.transform.childCount > 0)
            {
                obj = cacheRoot.transform.GetChild(0).gameObject;
                obj.transform.parent = null;
            }
            else
            {
                obj = Object.Instantiate(prefab) as GameObject;
            }
            // A reused object comes back as a new copy does: the parts its last use hid are shown again.
            foreach (Transform part in obj.GetComponentsInChildren<Transform>(true))
            {
                part.gameObject.SetActive(true);
            }
            return obj;
        }

        /// <summary>
        /// Moves every child of root under cacheRoot and hides it, for getCacheChild to hand out
        /// again.
        /// </summary>
        public static void freeCacheChildern(GameObject root, GameObject cacheRoot)
        {
            while (root.transform.childCount > 0)
            {
                Transform child = root.transform.GetChild(0);
                child.parent = cacheRoot.transform;
                child.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Shifts a horizontal grid so that its count cells are centred on the grid's parent.
        /// </summary>
        public static void centerGridList(GameObject list, int count)
        {
            UIGrid grid = list.GetComponent<UIGrid>();
            if (grid == null || count <= 0)
            {
                return;
            }
            Vector3 pos = list.transform.localPosition;
            list.transform.localPosition = new Vector3(-grid.cellWidth * (count - 1) / 2f, pos.y, pos.z);
        }
    }
}
