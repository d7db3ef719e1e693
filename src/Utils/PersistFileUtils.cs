using System.IO;
using UnityEngine;

namespace utils
{
    /// <summary>
    /// Small text settings kept on the device (server choice, saved accounts, sound switches), one
    /// file per key in the "prefs" folder of persistentDataPath, apart from the downloaded files
    /// that BundleFileUtils keeps at the top of that folder.
    /// </summary>
    public static class PersistFileUtils
    {
        private const string FOLDER = "prefs";

        private static string PathOf(string name)
        {
            string dir = Path.Combine(Application.persistentDataPath, FOLDER);
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, Path.GetFileName(name));
        }

        public static string loadFile(string name)
        {
            string path = PathOf(name);
            return File.Exists(path) ? File.ReadAllText(path) : null;
        }

        public static void writeFile(string name, string content)
        {
            File.WriteAllText(PathOf(name), content);
        }

        public static void deleteFile(string name)
        {
            File.Delete(PathOf(name));
        }
    }
}
