// Stand-in for Unity 4's GameObject: components (looked up by type, interfaces and base classes included),
// activation, tag/layer, Find/FindWithTag and SendMessage/BroadcastMessage by method name. On a blank placeholder,
// GetComponent adds an engine or NGUI part that is asked for; a game script is there only if its line or builder put it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeFlag = true;
        internal bool isAsset;           // a prefab asset: not in the scene, runs no lifecycle
        internal int blankDepth = -1;    // >= 0: a blank placeholder (GetComponent adds an engine or NGUI part, Find a child)
        internal string blankLengths;    // the prefab line's third column, for scripts added later to blanks under it
        internal bool keepOnLoad;        // DontDestroyOnLoad

        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            var tr = new Transform();
            tr.go = this;
            components.Add(tr);
            Engine.Register(this);
        }

        public GameObject gameObject => this;
        public Transform transform => (Transform)components[0];

        internal bool isBlank => blankDepth >= 0;

        // --- activation ---
        public bool activeSelf => activeFlag;
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parentTransform)
                    if (!t.go.activeFlag) return false;
                return true;
            }
        }
        public bool active { get => activeInHierarchy; set => SetActive(value); }

        public void SetActive(bool value)
        {
            if (activeFlag == value) return;
            activeFlag = value;
            Engine.RefreshTree(this);
        }

        // --- components ---
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) => Engine.AddComponent(this, type);

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.isDestroyed) return c;
            return isBlank && Placeholders.IsStandIn(type.Assembly) ? Engine.AddBlankComponent(this, type) : null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components)
                if (c is T t && !c.isDestroyed) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            var found = FindInChildren(typeof(T), false);
            // On a blank, a failed child search falls back to adding the asked-for placeholder
            // part to this object itself, but only while it is active in the hierarchy; Unity
            // would return null here.
            if (found == null && isBlank && activeInHierarchy && Placeholders.IsStandIn(typeof(T).Assembly)) found = Engine.AddBlankComponent(this, typeof(T));
            return (T)(object)found;
        }

        internal Component FindInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return null;
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.isDestroyed) return c;
            foreach (Transform child in transform.children)
            {
                var found = child.go.FindInChildren(type, includeInactive);
                if (found != null) return found;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, list, includeInactive);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> list, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.components)
                if (c is T t && !c.isDestroyed) list.Add(t);
            foreach (Transform child in go.transform.children) Collect(child.go, list, includeInactive);
        }

        // --- shortcuts (Unity 4) ---
        public Collider collider => GetComponent<Collider>();
        public Renderer renderer => GetComponent<Renderer>();
        public Camera camera => GetComponent<Camera>();
        public ParticleSystem particleSystem => GetComponent<ParticleSystem>();

        // --- messages ---
        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!activeInHierarchy) return;   // Unity sends no messages to inactive objects
            if (!Engine.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
        }

        public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, object value) => BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
        public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
        {
            bool any = false;
            foreach (GameObject go in Engine.Tree(this))
                if (go.activeInHierarchy) any |= Engine.Send(go, methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver on " + name);
        }

        // --- finding ---
        public static GameObject Find(string name) => Engine.FindActive(name);
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        /// <summary>
        /// A tag that is not defined just finds nothing and gives null in this stub, unlike Unity,
        /// which throws an exception for a tag missing from the tag manager.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Engine.SceneObjects())
                if (go.tag == tag && go.activeInHierarchy) return go;
            return null;
        }
    }
}
