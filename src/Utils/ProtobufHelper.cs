/*
 * Loads and saves serialized objects as whole files at the top of persistentDataPath, outside the
 * prefs folder that PersistFileUtils uses.
 */
using System.IO;
using DrasaNia.Framework;
using UnityEngine;

namespace utils
{
    /// <summary>
    /// Protobuf records saved as files in persistentDataPath.
    /// </summary>
    public static class ProtobufHelper
    {
        public static T loadFrom<T>(string name) where T : class
        {
            string path = Path.Combine(Application.persistentDataPath, name);
            // A missing file gives null rather than an empty record, so callers can tell an
            // unsaved record apart.
            if (!File.Exists(path))
                return null;
            return SerializationHelper.Deserialize<T>(File.ReadAllBytes(path));
        }

        public static void Save<T>(T obj, string name)
        {
            File.WriteAllBytes(Path.Combine(Application.persistentDataPath, name), SerializationHelper.Serialize(obj));
        }
    }
}
