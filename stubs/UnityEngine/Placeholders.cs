// Stand-in for Unity's serialized prefabs and scenes: a prefab is a blank placeholder described by one line of
// assets/prefabs.txt ("path | Script1,Script2 | Class.field=N,... | child=Method,..."), its still-null scene-reference fields filled with
// blank children; also the field copy that Instantiate uses (Unity's serialization rules, references remapped).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

#pragma warning disable SYSLIB0050 // NotSerialized / Serializable flags: Unity's own serialization rules

namespace UnityEngine
{
    /// <summary>A tap wired in a prefab: the tap on this object calls method on target (with arg, when the line gives one).</summary>
    public class TapRelay : MonoBehaviour
    {
        public GameObject target;
        public string method;
        public string arg;

        void OnClick() => target.SendMessage(method, arg);
    }

    internal static class Placeholders
    {
        internal const int MaxDepth = 2;   // blank children get their own blank children one level deep, no further
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly Dictionary<string, GameObject> prefabCache = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
        static readonly Dictionary<string, string> lengthsByRoot = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        internal static void ClearCache() => prefabCache.Clear();

        static bool IsStandIn(Assembly a) => a.GetName().Name is "UnityEngine" or "NGUI" or "Sdk";

        // ---------- script types by name ----------
        internal static Type FindType(string name)
        {
            if (typeCache.TryGetValue(name, out Type found) && found != null) return found;
            if (!AppDomain.CurrentDomain.GetAssemblies().Any(a => a.GetName().Name == "Game"))
                try { Assembly.Load("Game"); } catch (Exception) { }
            var candidates = new List<Type>();
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = a.GetTypes(); }
                catch (ReflectionTypeLoadException ex) { types = ex.Types.Where(t => t != null).ToArray(); }
                foreach (Type t in types)
                    if ((t.FullName == name || t.Name == name) && typeof(Component).IsAssignableFrom(t)) candidates.Add(t);
            }
            found = candidates.FirstOrDefault(t => t.FullName == name) ?? candidates.FirstOrDefault();
            if (candidates.Count > 1 && found.FullName != name)
                Debug.LogWarning("Script name " + name + " is ambiguous; using " + found.FullName);
            return typeCache[name] = found;
        }

        // ---------- prefab lines ----------
        internal static GameObject LoadPrefab(string path)
        {
            string file = Path.Combine(Host.AssetsPath, "prefabs.txt");
            if (!File.Exists(file)) return null;
            var lines = File.ReadAllLines(file).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")).ToArray();
            string Key(string l) => l.Split('|')[0].Trim();
            string line = lines.FirstOrDefault(l => Key(l) == path)
                ?? lines.FirstOrDefault(l => string.Equals(LastSegment(Key(l)), LastSegment(path), StringComparison.OrdinalIgnoreCase));
            return line == null ? null : FromLine(line);
        }

        internal static string LastSegment(string path) => path.Substring(path.LastIndexOf('/') + 1);

        // Builds (once per line) the prefab asset a line describes.
        internal static GameObject FromLine(string line)
        {
            line = line.Trim();
            if (prefabCache.TryGetValue(line, out GameObject cached) && !cached.isDestroyed) return cached;
            string[] parts = line.Split('|');
            string path = parts[0].Trim();
            var root = new GameObject(LastSegment(path), true) { blankDepth = 0 };
            var scripts = new List<Component>();
            string lengths = parts.Length > 2 ? parts[2] : "";
            lengthsByRoot[root.name] = lengths;
            if (parts.Length > 1)
                foreach (string script in parts[1].Split(',').Select(s => s.Trim()).Where(s => s.Length > 0))
                {
                    Type t = FindType(script);
                    if (t == null) { Debug.LogWarning("prefab " + path + ": no script class " + script + " is loaded"); continue; }
                    Component c = Engine.AddComponent(root, t, false, null);
                    if (c != null) scripts.Add(c);
                }
            foreach (Component c in scripts) FillBlanks(c, lengths);
            // Taps wired in the prefab: child=Method or child=Method:arg, the child's tap calls Method (with the text arg) on the root's scripts.
            if (parts.Length > 3)
                foreach (string item in parts[3].Split(','))
                {
                    string[] kv = item.Split('=');
                    if (kv.Length != 2) continue;
                    var relay = (TapRelay)Engine.AddComponent(root.transform.Find(kv[0].Trim()).gameObject, typeof(TapRelay), false, null);
                    relay.target = root;
                    string[] call = kv[1].Split(':');
                    relay.method = call[0].Trim();
                    relay.arg = call.Length > 1 ? call[1].Trim() : null;
                }
            return prefabCache[line] = root;
        }

        // ---------- blank scene references ----------
        static bool IsSceneRef(Type t) => t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);

        static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));

        // Fills each still-null serialized field of type GameObject, Transform, a component or an array of them
        // (declared in the game's own classes) with a blank child object named after the field; nested blanks, and scripts added to them later, use the same lengths.
        internal static void FillBlanks(Component c, string lengths)
        {
            if (string.IsNullOrEmpty(lengths) && c.go.isBlank) lengths = RootLengths(c.go);
            var sizes = new Dictionary<string, int>();
            foreach (string item in (lengths ?? "").Split(','))
            {
                string[] kv = item.Split('=');
                if (kv.Length == 2 && int.TryParse(kv[1].Trim(), out int n)) sizes[kv[0].Trim()] = n;
            }
            for (Type t = c.GetType(); t != null && !IsStandIn(t.Assembly); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (!IsSerialized(f) || f.GetValue(c) is not null) continue;
                    Type ft = f.FieldType;
                    if (IsSceneRef(ft) && CanMake(ft))
                        f.SetValue(c, MakeBlank(c.go, f.Name, ft, lengths));
                    else if (ft.IsArray && IsSceneRef(ft.GetElementType()) && CanMake(ft.GetElementType()))
                    {
                        int n = sizes.TryGetValue(t.Name + "." + f.Name, out int a) ? a
                              : sizes.TryGetValue(t.FullName + "." + f.Name, out int b) ? b : 0;
                        Array arr = Array.CreateInstance(ft.GetElementType(), n);
                        for (int i = 0; i < n; i++) arr.SetValue(MakeBlank(c.go, f.Name + i, ft.GetElementType(), lengths), i);
                        f.SetValue(c, arr);
                    }
                }
        }

        // A script added later to a blank (GetComponent on a placeholder) takes the lengths of the line
        // that built the blank's placeholder root (a copy's root is named after it, or it plus "(Clone)").
        static string RootLengths(GameObject go)
        {
            Transform t = go.transform;
            while (t.parent != null && t.parent.gameObject.isBlank) t = t.parent;
            string name = t.gameObject.name;
            while (name.EndsWith("(Clone)")) name = name.Substring(0, name.Length - "(Clone)".Length);
            return lengthsByRoot.TryGetValue(name, out string found) ? found : null;
        }

        static bool CanMake(Type t) => t == typeof(GameObject) || t == typeof(Transform) || !t.IsAbstract;

        static object MakeBlank(GameObject parent, string name, Type type, string lengths)
        {
            GameObject child = Engine.AddBlankChild(parent, name);
            if (type == typeof(GameObject)) return child;
            if (type == typeof(Transform)) return child.transform;
            return Engine.AddComponent(child, type, child.blankDepth < MaxDepth, lengths);
        }

        // ---------- Instantiate's field copy (Unity's serialization rules) ----------
        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (t.IsValueType && t.Assembly == typeof(Object).Assembly) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.Assembly == typeof(object).Assembly) return false;
            return (t.Attributes & TypeAttributes.Serializable) != 0;
        }

        internal static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth = 0)
        {
            for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour)
                 && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    bool engineField = t.Assembly == typeof(Object).Assembly;
                    if (f.IsStatic || f.IsInitOnly || !(engineField || IsSerialized(f) && IsSerializable(f.FieldType))) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
                }
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out object mapped) ? mapped : o;
                case string _: return v;
                case Array arr:
                    var copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                    for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map, depth), i);
                    return copy;
                case IList list when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var l = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object item in list) l.Add(CopyValue(item, map, depth));
                    return l;
            }
            Type t = v.GetType();
            if (t.IsValueType || depth >= 7) return v;
            object clone = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true)
                : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, clone, map, depth + 1);
            return clone;
        }
    }
}
