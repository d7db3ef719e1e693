// Stand-in for the Unity engine's runtime: the scene's object lists, the script lifecycle (Awake, OnEnable, Start,
// Update, LateUpdate, OnDisable, OnDestroy), coroutines, Invoke, destroying, Instantiate's deep copy, scene loads
// and the frame loop that UnityEngine.Host drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static readonly List<GameObject> objects = new List<GameObject>();        // scene objects, creation order
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>(); // scripts, creation order
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
        internal static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysPending = new HashSet<KeyCode>();
        internal static int pendingLevel = -1, loadedLevel;
        internal static string loadedLevelName = "";
        static int deferLifecycle;   // while a scene builds, Awake/OnEnable wait until it is complete

        sealed class InvokeEntry { public MonoBehaviour target; public string method; public float at, repeat; }

        // ---------- registration and lookup ----------
        internal static void Register(GameObject go) { if (!go.isAsset) objects.Add(go); }

        internal static IEnumerable<GameObject> SceneObjects() => objects.Where(o => !o.isDestroyed).ToArray();
        internal static GameObject[] Roots() => objects.Where(o => !o.isDestroyed && o.transform.parentTransform == null).ToArray();

        static bool Live(GameObject go) => go != null && !go.isAsset && !go.isDestroyed && go.activeInHierarchy;

        internal static List<GameObject> Tree(GameObject root)
        {
            var list = new List<GameObject>();
            void Walk(GameObject g) { list.Add(g); foreach (Transform c in g.transform.children.ToArray()) Walk(c.go); }
            Walk(root);
            return list;
        }

        // Active object by name, or by path "a/b/c" (each segment a child of the one before; "/a/..." starts at a root).
        // "NAME#N" (1-based) takes the N-th active match, e.g. the second of a list's rows.
        internal static GameObject FindActive(string nameOrPath)
        {
            int nth = 1, hash = nameOrPath.LastIndexOf('#');
            // Unity's GameObject.Find has no "#N" form: a name such as "Row#2" is cut to "Row"
            // before matching, so an object that is really named "Row#2" can't be found by that
            // name.
            if (hash > 0 && int.TryParse(nameOrPath.Substring(hash + 1), out nth)) nameOrPath = nameOrPath.Substring(0, hash);
            bool rooted = nameOrPath.StartsWith("/");
            string[] parts = nameOrPath.Trim('/').Split('/');
            foreach (GameObject go in SceneObjects())
            {
                if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
                Transform t = go.transform;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--)
                {
                    t = t.parentTransform;
                    ok = t != null && t.go.name == parts[i];
                }
                if (ok && (!rooted || t.parentTransform == null) && --nth <= 0) return go;
            }
            return null;
        }

        internal static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) return go;
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        // ---------- components and the lifecycle ----------
        internal static Component AddComponent(GameObject go, Type type) => AddComponent(go, type, false, null);

        internal static Component AddComponent(GameObject go, Type type, bool fillBlanks, string lengths)
        {
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(Transform))
            {
                Debug.LogError("AddComponent: cannot add " + type.FullName + " to " + go.name);
                return null;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type need in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (need != null && !go.components.Any(c => need.IsInstanceOfType(c))) AddComponent(go, need);
            var comp = (Component)Activator.CreateInstance(type, true);
            comp.go = go;
            go.components.Add(comp);
            if (fillBlanks) Placeholders.FillBlanks(comp, lengths);
            if (comp is MonoBehaviour m)
            {
                behaviours.Add(m);
                Refresh(m);
            }
            return comp;
        }

        // Blank placeholders: GetComponent<T> adds an engine or NGUI T (a game script only where its line or builder puts it,
        // as in Unity); Transform.Find adds a blank child.
        internal static Component AddBlankComponent(GameObject go, Type type)
        {
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(Transform)) return null;
            return AddComponent(go, type, go.blankDepth < Placeholders.MaxDepth, null);
        }

        internal static GameObject AddBlankChild(GameObject parent, string name)
        {
            var child = new GameObject(name, parent.isAsset);
            child.blankDepth = Math.Max(parent.blankDepth, 0) + 1;
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        // Brings one script's Awake/OnEnable/OnDisable in line with its object's active state and enabled flag.
        internal static void Refresh(MonoBehaviour m)
        {
            if (deferLifecycle > 0 || m.isDestroyed) return;
            bool live = Live(m.go);
            if (live && !m.awoken)
            {
                m.awoken = true;
                Call(m, "Awake", null, false);
                if (m.isDestroyed || !Live(m.go)) return;
            }
            bool on = live && m.enabledFlag;
            if (on && !m.enableCalled) { m.enableCalled = true; Call(m, "OnEnable", null, false); }
            else if (!on && m.enableCalled) { m.enableCalled = false; Call(m, "OnDisable", null, false); }
            if (!live) StopCoroutines(m, c => true);   // deactivating an object stops its coroutines
        }

        internal static void RefreshTree(GameObject root)
        {
            if (deferLifecycle > 0 || root.isAsset) return;
            foreach (GameObject g in Tree(root))
                foreach (Component c in g.components.ToArray())
                    if (c is MonoBehaviour m) Refresh(m);
        }

        internal static void ParentChanged(Transform t) => RefreshTree(t.go);

        // ---------- calling script methods by name ----------
        static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            if (methodCache.TryGetValue((type, name, argCount), out var mi)) return mi;
            for (Type t = type; t != null && mi == null; t = t.BaseType)
                mi = t.GetMethods(AnyInstance | BindingFlags.DeclaredOnly)
                      .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argCount && !x.IsGenericMethodDefinition);
            return methodCache[(type, name, argCount)] = mi;
        }

        // Calls a method by name; with a value, a one-parameter method is preferred. Exceptions are logged, as Unity does.
        internal static object Call(MonoBehaviour m, string name, object value, bool hasValue) =>
            TryCall(m, name, value, hasValue, false, out object result) ? result : null;

        // Only messages (SendMessage) reach a one-parameter method without a value; it then gets its default.
        static bool TryCall(Component m, string name, object value, bool hasValue, bool anyArity, out object result)
        {
            result = null;
            MethodInfo mi = null;
            object[] args = null;
            if (hasValue && (mi = FindMethod(m.GetType(), name, 1)) != null) args = new[] { value };
            else if ((mi = FindMethod(m.GetType(), name, 0)) != null) args = Array.Empty<object>();
            else if (anyArity && (mi = FindMethod(m.GetType(), name, 1)) != null)
            {
                ParameterInfo p = mi.GetParameters()[0];
                args = new[] { p.HasDefaultValue ? p.DefaultValue : null };
            }
            if (mi == null) return false;
            try
            {
                result = mi.Invoke(m, args);
                // Any method run by name that is declared to return IEnumerator starts as a
                // coroutine, and that includes Update, FixedUpdate and LateUpdate; Unity lets
                // Start and some event messages be coroutines, but not those three.
                if (result is IEnumerator e && m is MonoBehaviour mb && mi.ReturnType == typeof(IEnumerator)) result = StartCoroutine(mb, e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
            catch (ArgumentException ex) { Debug.LogException(ex); }
            return true;
        }

        internal static bool Send(GameObject go, string name, object value)
        {
            bool any = false;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour && !c.isDestroyed) any |= TryCall(c, name, value, value != null, true, out _);
            return any;
        }

        // ---------- coroutines ----------
        internal static Coroutine StartCoroutine(MonoBehaviour m, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!Live(m.go))
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + m.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(m, routine);
            Step(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            try
            {
                if (!co.routine.MoveNext()) { co.done = true; return; }
            }
            catch (Exception ex) { Debug.LogException(ex); co.done = true; return; }
            object y = co.routine.Current;
            co.steppedFrame = Time.frameCount;
            co.waitFor = y;
            if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
            else if (y is IEnumerator nested) co.waitFor = StartCoroutine(co.owner, nested);
        }

        static bool Ready(Coroutine co) => co.waitFor switch
        {
            WaitForSeconds _ => Time.time >= co.resumeAt,
            WWW www => www.isDone,
            Coroutine sub => sub.done,
            _ => Time.frameCount > co.steppedFrame,
        };

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.isDestroyed || !Live(co.owner.go)) { co.done = true; continue; }
                if (co.steppedFrame < Time.frameCount && Ready(co)) Resume(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // A routine that finishes resumes the routines waiting on it in the same frame, as in Unity.
        static void Resume(Coroutine co)
        {
            Step(co);
            if (co.done)
                foreach (Coroutine parent in coroutines.Where(p => p.waitFor == (object)co && !p.done).ToArray()) Resume(parent);
        }

        internal static void StopCoroutines(MonoBehaviour m, Func<Coroutine, bool> which)
        {
            foreach (Coroutine co in coroutines)
                if (co.owner == (object)m && which(co)) co.done = true;
        }

        // ---------- Invoke ----------
        internal static void AddInvoke(MonoBehaviour m, string method, float time, float repeat) =>
            invokes.Add(new InvokeEntry { target = m, method = method, at = Time.time + time, repeat = repeat });

        internal static void CancelInvoke(MonoBehaviour m, string method) =>
            invokes.RemoveAll(i => i.target == (object)m && (method == null || i.method == method));

        internal static bool IsInvoking(MonoBehaviour m, string method) =>
            invokes.Any(i => i.target == (object)m && (method == null || i.method == method));

        static void RunInvokes()
        {
            foreach (InvokeEntry i in invokes.ToArray())
            {
                if (i.target.isDestroyed) { invokes.Remove(i); continue; }
                if (Time.time < i.at || !invokes.Contains(i)) continue;
                if (i.repeat >= 0) i.at += Math.Max(i.repeat, Time.deltaTime);
                else invokes.Remove(i);
                if (!TryCall(i.target, i.method, null, false, false, out _))
                    Debug.LogError("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called.");
            }
        }

        // ---------- destroying ----------
        internal static void Destroy(Object obj, float delay)
        {
            if (obj == null) return;
            destroyQueue.Add((obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                List<GameObject> tree = Tree(go);
                var scripts = tree.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();
                foreach (MonoBehaviour m in scripts)
                    if (m.enableCalled && !m.isDestroyed) { m.enableCalled = false; Call(m, "OnDisable", null, false); }
                foreach (MonoBehaviour m in scripts)
                    if (m.awoken && !m.isDestroyed) Call(m, "OnDestroy", null, false);
                Transform t = go.transform;
                t.parentTransform?.children.Remove(t);
                t.parentTransform = null;
                foreach (GameObject g in tree)
                {
                    g.isDestroyed = true;
                    foreach (Component c in g.components) Forget(c);
                }
            }
            else if (obj is Transform)
                Debug.LogError("Destroying the transform component is not allowed.");
            else if (obj is Component c)
            {
                if (c is MonoBehaviour m)
                {
                    if (m.enableCalled) { m.enableCalled = false; Call(m, "OnDisable", null, false); }
                    if (m.awoken) Call(m, "OnDestroy", null, false);
                }
                c.go.components.Remove(c);
                Forget(c);
            }
            else obj.isDestroyed = true;
        }

        static void Forget(Component c)
        {
            c.isDestroyed = true;
            if (c is MonoBehaviour m)
            {
                StopCoroutines(m, co => true);
                CancelInvoke(m, null);
            }
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.go;
            if (go != null) go.transform.root.go.keepOnLoad = true;
        }

        // ---------- Instantiate: deep copy with references inside the copy remapped ----------
        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.go;
            if (srcGo == null)
            {
                Object copy = original.CloneObject();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneGameObject(srcGo, null, map);
            root.name = srcGo.name + "(Clone)";
            if (srcGo.transform.parentTransform != null)
            {
                root.transform.localPosition = srcGo.transform.position;
                root.transform.localRotation = srcGo.transform.rotation;
            }
            if (position.HasValue) root.transform.localPosition = position.Value;
            if (rotation.HasValue) root.transform.localRotation = rotation.Value;
            foreach (var pair in map.ToArray())
                if (pair.Key is Component src && !(src is Transform))
                    Placeholders.CopyFields(src, pair.Value, map);
            RefreshTree(root);
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CloneGameObject(GameObject src, GameObject parent, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, false)
            {
                tag = src.tag, layer = src.layer, activeFlag = src.activeFlag, blankDepth = src.blankDepth, blankLengths = src.blankLengths
            };
            map[src] = go;
            map[src.transform] = go.transform;
            Transform st = src.transform, t = go.transform;
            t.localPosition = st.localPosition;
            t.localRotation = st.localRotation;
            t.localScale = st.localScale;
            if (parent != null)
            {
                t.parentTransform = parent.transform;
                parent.transform.children.Add(t);
            }
            foreach (Component sc in src.components.Skip(1))
            {
                if (sc.isDestroyed) continue;
                var c = (Component)Activator.CreateInstance(sc.GetType(), true);
                c.go = go;
                if (c is Behaviour b) b.enabledFlag = ((Behaviour)sc).enabledFlag;
                go.components.Add(c);
                if (c is MonoBehaviour m) behaviours.Add(m);
                map[sc] = c;
            }
            foreach (Transform child in st.children.ToArray()) CloneGameObject(child.go, go, map);
            return go;
        }

        // ---------- scenes ----------
        static void LoadPendingLevel()
        {
            int level = pendingLevel;
            pendingLevel = -1;
            foreach (GameObject root in Roots())
                if (!root.keepOnLoad) DestroyNow(root);
            if (!scenes.TryGetValue(level, out var scene))
            {
                Debug.LogError("Level " + level + " couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            loadedLevel = level;
            loadedLevelName = scene.name;
            deferLifecycle++;
            try { scene.build(); }
            catch (Exception ex) { Debug.LogException(ex); }
            finally { deferLifecycle--; }
            foreach (GameObject root in Roots()) RefreshTree(root);
            foreach (MonoBehaviour m in behaviours.ToArray())
                if (!m.isDestroyed && Live(m.go)) TryCall(m, "OnLevelWasLoaded", level, true, false, out _);
        }

        // ---------- the frame ----------
        internal static void Frame()
        {
            Time.frameCount++;
            Time.time += Time.deltaTime;
            keysDown.Clear();
            keysDown.UnionWith(keysPending);
            keysPending.Clear();
            if (pendingLevel >= 0) LoadPendingLevel();

            foreach (MonoBehaviour m in behaviours.ToArray()) StartIfDue(m);
            // FixedUpdate runs exactly once for each live script in each frame, while Unity runs
            // it at a fixed timestep, which can be zero, one or several times in a frame.
            foreach (MonoBehaviour m in behaviours.ToArray())
                if (Runs(m)) { StartIfDue(m); Call(m, "FixedUpdate", null, false); }
            foreach (MonoBehaviour m in behaviours.ToArray())
                if (Runs(m)) { StartIfDue(m); Call(m, "Update", null, false); }
            RunInvokes();
            RunCoroutines();
            foreach (MonoBehaviour m in behaviours.ToArray())
                if (Runs(m) && m.started) Call(m, "LateUpdate", null, false);

            foreach (var d in destroyQueue.ToArray())
                if (Time.time >= d.at) { destroyQueue.Remove(d); DestroyNow(d.obj); }
            objects.RemoveAll(o => o.isDestroyed);
            behaviours.RemoveAll(m => m.isDestroyed);
            if (pendingLevel >= 0) LoadPendingLevel();
        }

        static bool Runs(MonoBehaviour m) => !m.isDestroyed && m.enabledFlag && Live(m.go);

        static void StartIfDue(MonoBehaviour m)
        {
            if (m.started || !Runs(m)) return;
            m.started = true;
            Call(m, "Start", null, false);
        }

        internal static void Quit()
        {
            foreach (MonoBehaviour m in behaviours.ToArray())
                if (!m.isDestroyed && Live(m.go)) TryCall(m, "OnApplicationQuit", null, false, false, out _);
        }

        internal static void Reset()
        {
            foreach (GameObject root in Roots()) DestroyNow(root);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            scenes.Clear();
            keysDown.Clear();
            keysPending.Clear();
            pendingLevel = -1;
            loadedLevel = 0;
            loadedLevelName = "";
            deferLifecycle = 0;
            Time.time = 0;
            Time.frameCount = 0;
            Placeholders.ClearCache();
        }
    }
}
