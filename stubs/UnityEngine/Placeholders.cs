// Stand-in for Unity's serialized prefabs and scenes: a prefab is a blank placeholder described by one line of
// assets/prefabs.txt ("path | Script1,child/Script2 | Class.field=VALUE,... | child=Method[:arg],..."), its still-null scene-reference fields filled with
// blank children; also the field copy that Instantiate uses (Unity's serialization rules, references remapped).
// VALUE is an array length or a number field's value (N), a row template built from another line and placed as the field's child (@path: its own
// scripts, values and templates, so nested at any depth; for an array, @a @b gives one item each) or as a prefab asset that the field
// references (*path: another prefab, which destroying a copy leaves), the top object of the
// prefab (^), an object at a path under the top object (>path, made as a blank where missing; >path@line gives it that line's
// scripts and values), an enum field's value by name,
// or a text for a string field.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

#pragma warning disable SYSLIB0050 // NotSerialized / Serializable flags: Unity's own serialization rules

namespace UnityEngine
{
    /// <summary>A tap wired in a prefab: the tap on this object calls method on target (with arg, if any).</summary>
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

        internal static void ClearCache() => prefabCache.Clear();

        internal static bool IsStandIn(Assembly a) => a.GetName().Name is "UnityEngine" or "NGUI" or "Sdk";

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
            string line = FindLine(path);
            return line == null ? null : FromLine(line);
        }

        static string FindLine(string path)
        {
            string file = Path.Combine(Host.AssetsPath, "prefabs.txt");
            if (!File.Exists(file)) return null;
            var lines = File.ReadAllLines(file).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")).ToArray();
            string Key(string l) => l.Split('|')[0].Trim();
            return lines.FirstOrDefault(l => Key(l) == path)
                ?? lines.FirstOrDefault(l => string.Equals(LastSegment(Key(l)), LastSegment(path), StringComparison.OrdinalIgnoreCase));
        }

        internal static string LastSegment(string path) => path.Substring(path.LastIndexOf('/') + 1);

        // Builds (once per line) the prefab asset a line describes.
        internal static GameObject FromLine(string line)
        {
            line = line.Trim();
            if (prefabCache.TryGetValue(line, out GameObject cached) && !cached.isDestroyed) return cached;
            var root = new GameObject(LastSegment(line.Split('|')[0].Trim()), true) { blankDepth = 0 };
            Build(root, line);
            return prefabCache[line] = root;
        }

        // Puts a line's scripts on go, fills their fields and wires the line's taps.
        static void Build(GameObject go, string line)
        {
            string[] parts = line.Split('|');
            string path = parts[0].Trim();
            var scripts = new List<Component>();
            string lengths = parts.Length > 2 ? parts[2] : "";
            go.blankLengths = lengths;
            if (parts.Length > 1)
                foreach (string entry in parts[1].Split(',').Select(s => s.Trim()).Where(s => s.Length > 0))
                {
                    // child/Script: the script goes on the named child (an effect's parts that the code finds by name)
                    int slash = entry.LastIndexOf('/');
                    string script = entry.Substring(slash + 1);
                    Transform child = slash < 0 ? go.transform : go.transform.Find(entry.Substring(0, slash));
                    Type t = FindType(script);
                    if (t == null) { Debug.LogWarning("prefab " + path + ": no script class " + script + " is loaded"); continue; }
                    Component c = Engine.AddComponent(child != null ? child.gameObject : Engine.AddBlankChild(go, entry.Substring(0, slash)), t, false, null);
                    if (c != null) scripts.Add(c);
                }
            foreach (Component c in scripts) FillBlanks(c, lengths);
            // Taps wired in the prefab: child=Method[:arg], the child's tap calls Method (with the text arg) on the
            // line's scripts; a child that no field names is a blank button child.
            if (parts.Length > 3)
                foreach (string item in parts[3].Split(','))
                {
                    string[] kv = item.Split('=');
                    if (kv.Length != 2) continue;
                    Transform child = go.transform.Find(kv[0].Trim());
                    GameObject button = child != null ? child.gameObject : Engine.AddBlankChild(go, kv[0].Trim());
                    var relay = (TapRelay)Engine.AddComponent(button, typeof(TapRelay), false, null);
                    string[] call = kv[1].Split(':');
                    relay.target = go;
                    relay.method = call[0].Trim();
                    relay.arg = call.Length > 1 ? call[1].Trim() : null;
                }
        }

        // ---------- blank scene references ----------
        static bool IsSceneRef(Type t) => t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);

        static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));

        // Fills each still-null serialized field of type GameObject, Transform, a component or an array of them
        // (declared in the game's own classes) with a blank child object named after the field; nested blanks, and scripts
        // added to them later, use the same lengths. A field the lengths give a template, ^ or a text gets that instead.
        internal static void FillBlanks(Component c, string lengths)
        {
            if (string.IsNullOrEmpty(lengths) && c.go.isBlank) lengths = RootLengths(c.go);
            else if (c.go.blankLengths == null) c.go.blankLengths = lengths;
            var values = new Dictionary<string, string>();
            foreach (string item in (lengths ?? "").Split(','))
            {
                int eq = item.IndexOf('=');
                if (eq > 0) values[item.Substring(0, eq).Trim()] = item.Substring(eq + 1).Trim();
            }
            var later = new List<Action>();   // >path: the object at that path under the top object, once the other fields are made
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (!IsSerialized(f)) continue;
                    Type ft = f.FieldType;
                    string given = values.TryGetValue(c.GetType().Name + "." + f.Name, out string v0) ? v0
                                 : values.TryGetValue(t.Name + "." + f.Name, out string v1) ? v1
                                 : values.TryGetValue(t.FullName + "." + f.Name, out string v2) ? v2 : null;
                    if (given != null && ft.IsEnum)
                    {
                        f.SetValue(c, Enum.Parse(ft, given));
                        continue;
                    }
                    if (given != null && ft == typeof(string))
                    {
                        f.SetValue(c, given);   // a text, digits included (a tab button's argument)
                        continue;
                    }
                    if (given != null && (ft == typeof(int) || ft == typeof(float)))
                    {
                        f.SetValue(c, Convert.ChangeType(float.Parse(given, System.Globalization.CultureInfo.InvariantCulture), ft));
                        continue;
                    }
                    if (given != null && (ft == typeof(string) || !int.TryParse(given, out _)))
                    {
                        if (given == "^") f.SetValue(c, Ref(c.transform.root.gameObject, ft));
                        else if (given.StartsWith(">")) later.Add(() => f.SetValue(c, Ref(At(c.transform.root, given.Substring(1)), ft)));
                        else if ((given.StartsWith("@") || given.StartsWith("*")) && IsSceneRef(ft)) f.SetValue(c, Template(c.go, f.Name, given, ft));
                        else if ((given.StartsWith("@") || given.StartsWith("*")) && ft.IsArray && IsSceneRef(ft.GetElementType()))
                        {
                            string[] paths = given.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                            Array arr = Array.CreateInstance(ft.GetElementType(), paths.Length);
                            for (int i = 0; i < paths.Length; i++) arr.SetValue(Template(c.go, f.Name + i, paths[i], ft.GetElementType()), i);
                            f.SetValue(c, arr);
                        }
                        else if (ft == typeof(string[])) f.SetValue(c, given.Split(' ', StringSplitOptions.RemoveEmptyEntries));
                        continue;
                    }
                    if (IsStandIn(t.Assembly) || f.GetValue(c) is not null) continue;
                    if (IsSceneRef(ft) && CanMake(ft))
                        f.SetValue(c, MakeBlank(c.go, f.Name, ft, lengths));
                    else if (ft.IsArray && IsSceneRef(ft.GetElementType()) && CanMake(ft.GetElementType()))
                    {
                        int n = given != null ? int.Parse(given) : 0;
                        Array arr = Array.CreateInstance(ft.GetElementType(), n);
                        for (int i = 0; i < n; i++) arr.SetValue(MakeBlank(c.go, f.Name + i, ft.GetElementType(), lengths), i);
                        f.SetValue(c, arr);
                    }
                    else if (ft == typeof(string[]) && given != null)
                        f.SetValue(c, Enumerable.Repeat(string.Empty, int.Parse(given)).ToArray());
                }
            foreach (Action set in later) set();
        }

        // A row template (@path): a blank child named after the field, built from the line of path as a prefab of its own;
        // *path builds it as a prefab asset instead (not a child), which the copies share and which outlives them.
        static object Template(GameObject parent, string name, string given, Type type)
        {
            string path = given.Substring(1);
            string line = FindLine(path);
            GameObject child = given.StartsWith("*") ? new GameObject(name, true) : Engine.AddBlankChild(parent, name);
            child.blankDepth = 0;
            if (line == null) Debug.LogWarning("prefab template " + path + ": no line");
            else Build(child, line);
            return Ref(child, type);
        }

        // >path or >path@line: the object at path under the top object, given the scripts and values of that line.
        static GameObject At(Transform root, string path)
        {
            string[] parts = path.Split('@');
            GameObject go = root.Find(parts[0]).gameObject;
            if (parts.Length > 1) Build(go, FindLine(parts[1]));
            return go;
        }

                static object Ref(GameObject go, Type type)
        {
            if (type == typeof(GameObject)) return go;
            if (type == typeof(Transform)) return go.transform;
            return go.GetComponent(type) ?? Engine.AddComponent(go, type, false, null);
        }

        // A script added later to a blank (GetComponent on a placeholder) takes the lengths of the nearest line above it.
        static string RootLengths(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                if (t.gameObject.blankLengths != null) return t.gameObject.blankLengths;
                if (!t.gameObject.isBlank) break;
            }
            return null;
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
