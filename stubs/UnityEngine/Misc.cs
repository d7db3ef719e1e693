// Stand-in for the smaller Unity 4 classes the game calls: Time, Application, Debug, Input, yield instructions,
// Camera, Renderer, Collider, ParticleSystem, Material, Texture, audio, SystemInfo, Caching and enums.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; } = 1f / 30f;   // fixed step: runs are repeatable
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        /// <summary>
        /// Follows game time, which advances by the fixed step each frame; in Unity it is real
        /// elapsed time.
        /// </summary>
        public static float realtimeSinceStartup => time;
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, WindowsWebPlayer = 5, WindowsEditor = 7,
        IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
    }

    public static class Application
    {
        public static void LoadLevel(int index) => Engine.pendingLevel = index;
        public static void LoadLevel(string name)
        {
            foreach (var s in Engine.scenes)
                if (s.Value.name == name) { Engine.pendingLevel = s.Key; return; }
            Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
        }
        public static int loadedLevel => Engine.loadedLevel;
        public static string loadedLevelName => Engine.loadedLevelName;
        public static bool isPlaying => true;

        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "cotk-client");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        public static string dataPath => Host.AssetsPath;

        public static RuntimePlatform platform =>
            RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer
            : RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;

        /// <summary>
        /// Only logs the address, where Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
        public static void CaptureScreenshot(string filename) => Debug.Log("CaptureScreenshot: " + filename + " (no screen in this stand-in)");

        public static void Quit()
        {
            if (Host.QuitRequested) return;
            Host.QuitRequested = true;
            Engine.Quit();
        }
    }

    public static class Debug
    {
        static void Write(string kind, object message) => Console.Error.WriteLine(kind + (message ?? "Null"));
        public static void Log(object message) => Write("", message);
        /// <summary>
        /// The context object is ignored; Unity uses it to highlight the object in the editor.
        /// </summary>
        public static void Log(object message, Object context) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogWarning(object message, Object context) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogError(object message, Object context) => Write("Error: ", message);
        public static void LogException(Exception exception) => Write("Exception: ", exception);
        public static void LogException(Exception exception, Object context) => Write("Exception: ", exception);
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, KeypadEnter = 271, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.keysDown.Contains(key);
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.SceneObjects())
                    if (go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>() is Camera c && c.enabled) return c;
                return null;
            }
        }
        // No projection in the stand-in: screen space and world space coincide.
        public Vector3 WorldToScreenPoint(Vector3 position) => position;
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        /// <summary>
        /// Returns the shared material itself, creating one only when none is set; Unity gives the
        /// renderer its own copy on first access, so here changes reach every holder of that
        /// material.
        /// </summary>
        public Material material
        {
            get => sharedMaterial ??= new Material { name = name };
            set => sharedMaterial = value;
        }
        public Material[] materials
        {
            get => new[] { material };
            set => sharedMaterial = value != null && value.Length > 0 ? value[0] : null;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
    }

    public struct RaycastHit { }

    public sealed class ParticleSystem : Component { }

    public class Material : Object
    {
        public int renderQueue = 2000;
        public Texture mainTexture;
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public sealed class AudioClip : Object { }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, mute;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Nothing is heard: isPlaying becomes true whenever a clip is set and stays so until Stop,
        /// while in Unity it turns false when a non-looping clip ends.
        /// </summary>
        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;
    }

    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public static class SystemInfo
    {
        public static string graphicsDeviceName => "none (stand-in)";
        public static int graphicsDeviceID => 0;
        public static string processorType => RuntimeInformation.ProcessArchitecture + ", " + Environment.ProcessorCount + " cores";
    }

    public static class Caching
    {
        public static bool CleanCache() => true;
    }
}

namespace UnityEngine.Events
{
    // Unity's event namespace; the game only imports it.
    public delegate void UnityAction();
}
