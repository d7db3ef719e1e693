/*
 * Keeps one hidden, scene-surviving loader that reads bundle files from the data folder and caches
 * each under its name. A load request is answered at once from the cache, or is joined to a read
 * already under way, or starts a coroutine; when the read ends, every joined callback gets the
 * bundle, or null on failure. Call scanAssetBundle after new files arrive so their paths are used.
 * On each level load, every cached bundle not in the persistent set is unloaded.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace OBRONEX.BundleManager
{
    /// <summary>
    /// Loads the downloaded bundles (persistentDataPath/&lt;name&gt;.assetbundle) once and keeps them
    /// by name. A bundle loaded without dontDestroyOnSceneSwitch is unloaded when the next level
    /// loads, unless SetDontDestroyOnSceneSwitch marks it.
    /// </summary>
    public class AssetBundleLoader : MonoBehaviour
    {
        private const string SUFFIX = ".assetbundle";

        private static GameObject objLoader;
        /// <summary>
        /// Checked together with objLoader in getInstance, so a loader whose object was destroyed
        /// is built again.
        /// </summary>
        private static AssetBundleLoader LOADER;

        /// <summary>
        /// Name to full path, filled by scanAssetBundle; a name missing here falls back to
        /// persistentDataPath/name.assetbundle.
        /// </summary>
        private Dictionary<string, string> bundlePaths = new Dictionary<string, string>();
        private Dictionary<string, AssetBundle> loaded = new Dictionary<string, AssetBundle>();
        /// <summary>
        /// Pending reads: one combined callback per name, which also marks the name as being read.
        /// </summary>
        private Dictionary<string, AssetBundleLoadDone> loading = new Dictionary<string, AssetBundleLoadDone>();
        /// <summary>
        /// Names kept through level loads; a name is removed only by unloadAssetBundle or
        /// UnloadAll.
        /// </summary>
        private HashSet<string> persistent = new HashSet<string>();

        public static AssetBundleLoader getInstance()
        {
            if (null == objLoader || LOADER == null)
            {
                objLoader = new GameObject("AssetBundleLoader");
                LOADER = objLoader.AddComponent<AssetBundleLoader>();
                // Keeps the loader, its caches and its running coroutines alive across scene
                // loads.
                GameObject.DontDestroyOnLoad(objLoader);
            }
            return LOADER;
        }

        public void loadAssetBundle(string name, AssetBundleLoadDone onDone, bool dontDestroyOnSceneSwitch = false)
        {
            // Marked before the cache check, so asking again with true keeps an already loaded
            // bundle through the next level load.
            if (dontDestroyOnSceneSwitch)
                persistent.Add(name);
            AssetBundle bundle;
            if (loaded.TryGetValue(name, out bundle))
            {
                if (onDone != null) onDone(bundle);
                return;
            }
            if (loading.ContainsKey(name))
            {
                // A duplicate request starts no second read; its callback is added to the pending
                // delegate and runs once when the first read ends.
                loading[name] += onDone;
                return;
            }
            loading[name] = onDone;
            StartCoroutine(load(name));
        }

        IEnumerator load(string name)
        {
            string path;
            if (!bundlePaths.TryGetValue(name, out path))
                path = Path.Combine(Application.persistentDataPath, name + SUFFIX);
            AssetBundle bundle = null;
            if (File.Exists(path))
            {
                using (WWW www = new WWW("file://" + path))
                {
                    // Waits until the file read has finished.
                    yield return www;
                    if (www.error == null)
                        bundle = www.assetBundle;
                    else
                        Debug.LogError("bundle " + name + ": " + www.error);
                }
            }
            else
            {
                Debug.LogError("bundle not found: " + path);
            }
            // Read after the wait, so callbacks joined during the read are included.
            AssetBundleLoadDone callbacks = loading[name];
            loading.Remove(name);
            if (bundle != null)
                loaded[name] = bundle;
            // The entry is removed and the bundle cached before the callbacks run, so a callback
            // that asks for the same name gets the cached bundle.
            if (callbacks != null)
                callbacks(bundle);
        }

        public void unloadAssetBundle(string name)
        {
            AssetBundle bundle;
            if (loaded.TryGetValue(name, out bundle))
            {
                loaded.Remove(name);
                persistent.Remove(name);
                // Passing false keeps assets already taken from the bundle.
                bundle.Unload(false);
            }
        }

        public void UnloadAll(bool unloadAllLoadedObjects)
        {
            // Unloads persistent bundles too, then clears both the cache and the persistent marks.
            foreach (AssetBundle bundle in loaded.Values)
                bundle.Unload(unloadAllLoadedObjects);
            loaded.Clear();
            persistent.Clear();
        }

        /// <summary>
        /// Records every bundle file now in the data folder, so a freshly downloaded set is found.
        /// </summary>
        public void scanAssetBundle()
        {
            bundlePaths.Clear();
            if (!Directory.Exists(Application.persistentDataPath))
                return;
            foreach (string file in Directory.GetFiles(Application.persistentDataPath, "*" + SUFFIX))
                bundlePaths[Path.GetFileNameWithoutExtension(file)] = file;
        }

        public void SetDontDestroyOnSceneSwitch(AssetBundle bundle)
        {
            // Matches by reference; a bundle not in the cache marks nothing.
            foreach (KeyValuePair<string, AssetBundle> pair in loaded)
            {
                if (pair.Value == bundle)
                    persistent.Add(pair.Key);
            }
        }

        void OnLevelWasLoaded(int level)
        {
            // The keys are copied because unloadAssetBundle removes entries, and changing the
            // dictionary while enumerating it throws.
            List<string> names = new List<string>(loaded.Keys);
            foreach (string name in names)
            {
                if (!persistent.Contains(name))
                    unloadAssetBundle(name);
            }
        }
    }
}
