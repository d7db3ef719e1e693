/*
 * Loads the views of the screens. openUI takes view prefab names, loads each one from Resources,
 * instantiates it under the given anchor and hands it to its OnInstantiateOver callback (paired by
 * position), then opens its UIComponent; OnOpenComplete runs once that view has finished opening.
 * With isAsync set the prefabs are instantiated one per frame instead of within the call.
 * Initialize finds the UI camera by CAMERA_TAG and marks the manager loaded.
 */
using System.Collections;
using UnityEngine;

namespace ui
{
    public delegate void OnInstantiateOver(GameObject go);

    public delegate void OnOpenComplete(GameObject go);

    public class UIManager : MonoBehaviour
    {
        public static string CAMERA_TAG = "UICamera";

        private static UIManager instance;

        public bool isLoaded = false;

        public Camera uiCamera;

        public static UIManager getInstance()
        {
            if (instance == null)
            {
                GameObject go = new GameObject("UIManager");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<UIManager>();
            }
            return instance;
        }

        public void Initialize()
        {
            GameObject cam = GameObject.FindWithTag(CAMERA_TAG);
            if (cam != null)
            {
                uiCamera = cam.GetComponent<Camera>();
            }
            isLoaded = true;
        }

        public void openUI(string name, OnOpenComplete onOpenComplete, OnInstantiateOver onInstantiateOver, Transform parent, bool isAsync = false)
        {
            openUI(new string[] { name }, onOpenComplete, new OnInstantiateOver[] { onInstantiateOver }, parent, isAsync);
        }

        public void openUI(string[] names, OnOpenComplete onOpenComplete, OnInstantiateOver[] onInstantiateOver, Transform parent, bool isAsync = false)
        {
            if (isAsync)
            {
                StartCoroutine(openAsync(names, onOpenComplete, onInstantiateOver, parent));
                return;
            }
            for (int i = 0; i < names.Length; i++)
            {
                openOne(names[i], onOpenComplete, getCallback(onInstantiateOver, i), parent);
            }
        }

        private IEnumerator openAsync(string[] names, OnOpenComplete onOpenComplete, OnInstantiateOver[] onInstantiateOver, Transform parent)
        {
            for (int i = 0; i < names.Length; i++)
            {
                yield return null;
                openOne(names[i], onOpenComplete, getCallback(onInstantiateOver, i), parent);
            }
        }

        private static OnInstantiateOver getCallback(OnInstantiateOver[] list, int i)
        {
            if (list != null && i < list.Length)
            {
                return list[i];
            }
            return null;
        }

        private void openOne(string name, OnOpenComplete onOpenComplete, OnInstantiateOver onInstantiateOver, Transform parent)
        {
            Object res = Resources.Load(name);
            if (res == null)
            {
                Debug.LogError("UIManager: no prefab " + name);
                return;
            }
            GameObject go = Object.Instantiate(res) as GameObject;
            go.name = res.name;
            if (parent != null)
            {
                go.transform.parent = parent;
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
            }
            if (onInstantiateOver != null)
            {
                onInstantiateOver(go);
            }
            UIComponent view = go.GetComponent<UIComponent>();
            if (view != null)
            {
                view.openWith(onOpenComplete);
            }
            else if (onOpenComplete != null)
            {
                onOpenComplete(go);
            }
        }
    }
}
