// Stand-in for Unity's Resources, AssetBundle and TextAsset: text assets are real files under assets/resources/
// (or entries of a bundle); prefabs are blank placeholders (Placeholders.cs). A bundle is a ZIP archive: each entry's
// name without extension is an asset name; ".prefab" entries hold one prefabs.txt line.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public byte[] bytes { get; }
        public TextAsset(string name, byte[] bytes) { this.name = name; this.bytes = bytes; }
        public string text => Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
        public override string ToString() => text;
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            path = path.Replace('\\', '/').Trim('/');
            string dir = Path.Combine(Host.AssetsPath, "resources", Path.GetDirectoryName(path) ?? "");
            string file = Path.GetFileName(path);
            if (Directory.Exists(dir))
            {
                // Any file with an extension comes back as a TextAsset of its raw bytes, while
                // Unity returns the imported asset type, such as a Texture2D for an image.
                var files = Directory.GetFiles(dir).Where(f => Path.GetExtension(f) != "").ToArray();
                string hit = files.FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == file)
                    ?? files.FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), file, StringComparison.OrdinalIgnoreCase));
                if (hit != null) return new TextAsset(file, File.ReadAllBytes(hit));
            }
            // Unity returns null when nothing is at the path; this stub passes the path on to
            // Placeholders.LoadPrefab instead.
            return Placeholders.LoadPrefab(path);
        }

        public static T Load<T>(string path) where T : Object => Load(path) as T;
        public static Object Load(string path, Type type) { Object o = Load(path); return type.IsInstanceOfType(o) ? o : null; }

        /// <summary>
        /// Both unload calls do nothing here, while Unity frees the assets from memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
        public static void UnloadUnusedAssets() { }
    }

    public class AssetBundle : Object
    {
        readonly List<(string name, string ext, byte[] data)> entries = new List<(string, string, byte[])>();
        readonly Dictionary<int, Object> loaded = new Dictionary<int, Object>();

        AssetBundle() { }

        /// <summary>
        /// The file is read as a ZIP archive, not in Unity's own bundle format.
        /// </summary>
        public static AssetBundle CreateFromFile(string path) => File.Exists(path) ? FromBytes(File.ReadAllBytes(path), path) : null;
        public static AssetBundle CreateFromMemoryImmediate(byte[] binary) => FromBytes(binary, "memory");

        internal static AssetBundle FromBytes(byte[] data, string source)
        {
            if (data == null) return null;
            try
            {
                var bundle = new AssetBundle { name = Path.GetFileNameWithoutExtension(source) };
                using var zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read);
                foreach (ZipArchiveEntry e in zip.Entries)
                {
                    if (e.FullName.EndsWith("/")) continue;
                    using var s = e.Open();
                    var ms = new MemoryStream();
                    s.CopyTo(ms);
                    string ext = Path.GetExtension(e.FullName);
                    bundle.entries.Add((e.FullName.Substring(0, e.FullName.Length - ext.Length), ext, ms.ToArray()));
                }
                return bundle;
            }
            catch (InvalidDataException)
            {
                Debug.LogError("The asset bundle '" + source + "' can't be loaded because it is not a valid bundle.");
                return null;
            }
        }

        /// <summary>
        /// The first entry in ZIP order stands for the main asset, while a Unity bundle has its
        /// main asset set when the bundle is built.
        /// </summary>
        public Object mainAsset => entries.Count > 0 ? Get(0) : null;

        int IndexOf(string name)
        {
            int i = entries.FindIndex(e => e.name == name);
            if (i < 0) i = entries.FindIndex(e => string.Equals(Placeholders.LastSegment(e.name), Placeholders.LastSegment(name), StringComparison.OrdinalIgnoreCase));
            return i;
        }

        Object Get(int i)
        {
            if (loaded.TryGetValue(i, out Object o)) return o;
            var e = entries[i];
            o = e.ext.Equals(".prefab", StringComparison.OrdinalIgnoreCase)
                ? Placeholders.FromLine(Encoding.UTF8.GetString(e.data).TrimStart('\uFEFF'))
                : new TextAsset(Placeholders.LastSegment(e.name), e.data);
            return loaded[i] = o;
        }

        public bool Contains(string name) => IndexOf(name) >= 0;
        public Object Load(string name) { int i = IndexOf(name); return i < 0 ? null : Get(i); }
        public Object Load(string name, Type type) { Object o = Load(name); return type.IsInstanceOfType(o) ? o : null; }
        public Object[] LoadAll() => Enumerable.Range(0, entries.Count).Select(Get).ToArray();

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (Object o in loaded.Values) Engine.DestroyNow(o);
            loaded.Clear();
            isDestroyed = true;
        }
    }
}
