// Stand-in for the part of the Unity player that drives the game: scene registration, the frame loop, injected
// keys and lookups, used by the host program (host/) and by tests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        static string assetsPath;

        public static void RegisterScene(int index, string name, Action build) => Engine.scenes[index] = (name, build);

        public static void Frame() => Engine.Frame();
        public static void Frames(int n) { for (int i = 0; i < n; i++) Engine.Frame(); }

        // Destroys everything and forgets the registered scenes (for tests).
        public static void Reset()
        {
            Engine.Reset();
            QuitRequested = false;
        }

        public static void PressKey(KeyCode key) => Engine.keysPending.Add(key);

        public static GameObject Find(string nameOrPath) => Engine.FindActive(nameOrPath);
        public static GameObject[] AllRoots => Engine.Roots();

        // Set by Application.Quit.
        public static bool QuitRequested { get; internal set; }

        // The repository's assets/ folder: env GAME_ASSETS, else found by walking up from the program or the
        // working directory, else the checkout this stand-in was built from.
        public static string AssetsPath
        {
            get
            {
                if (assetsPath != null) return assetsPath;
                string env = Environment.GetEnvironmentVariable("GAME_ASSETS");
                if (!string.IsNullOrEmpty(env)) return assetsPath = Path.GetFullPath(env);
                string built = typeof(Host).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>()
                    .FirstOrDefault(a => a.Key == "RepoRoot")?.Value;
                foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory(), built })
                    for (DirectoryInfo d = start == null ? null : new DirectoryInfo(start); d != null; d = d.Parent)
                        if (Directory.Exists(Path.Combine(d.FullName, "assets")) && File.Exists(Path.Combine(d.FullName, "Game.slnx")))
                            return assetsPath = Path.Combine(d.FullName, "assets");
                return assetsPath = Path.GetFullPath("assets");
            }
            set => assetsPath = value;
        }

        // Helpers for scene builders: a script class by name (from the loaded assemblies), and the blank children
        // that stand for a script's still-null scene references (lengths as in prefabs.txt: "Class.field=N,...").
        public static Type FindScript(string className) => Placeholders.FindType(className);
        public static void FillBlanks(Component script, string lengths = null)
        {
            if (script != null) Placeholders.FillBlanks(script, lengths);
        }
    }
}
