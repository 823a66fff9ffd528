// Stand-in for the Unity engine (not Unity itself): Time, Input, Screen, Application, Debug,
// PlayerPrefs, Resources, JsonUtility, SystemInfo, SceneManager and the components that only keep
// state (Animator, AudioSource, ParticleSystem, Renderer, Camera). Nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get { return 1f / 30f; } }
        public static float time { get; internal set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
    }

    public struct Touch { public Vector2 position; }

    /// <summary>Input as the player feeds it: a key or button pressed counts in the next frame only.</summary>
    public static class Input
    {
        static readonly Dictionary<KeyCode, int> keys = new Dictionary<KeyCode, int>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly Dictionary<int, int> mouse = new Dictionary<int, int>();

        /// <summary>Stand-in only: presses a key during the next frame.</summary>
        public static void PressKey(KeyCode key) { keys[key] = EngineHost.FrameCount + 1; }
        /// <summary>Stand-in only: holds an axis (such as Horizontal) at a value until set again.</summary>
        public static void SetAxis(string name, float value) { axes[name] = value; }
        /// <summary>Stand-in only: presses a mouse button during the next frame.</summary>
        public static void PressMouseButton(int button) { mouse[button] = EngineHost.FrameCount + 1; }

        public static bool GetKeyDown(KeyCode key) { return keys.TryGetValue(key, out int f) && f == EngineHost.FrameCount; }
        public static bool GetKey(KeyCode key) { return GetKeyDown(key); }
        public static bool anyKeyDown { get { return keys.Values.Any(f => f == EngineHost.FrameCount) || mouse.Values.Any(f => f == EngineHost.FrameCount); } }
        public static bool anyKey { get { return anyKeyDown; } }
        public static float GetAxis(string name) { return axes.TryGetValue(name, out float v) ? v : 0; }
        public static bool GetMouseButtonDown(int button) { return mouse.TryGetValue(button, out int f) && f == EngineHost.FrameCount; }
        public static Touch[] touches { get { return new Touch[0]; } }
    }

    public static class Screen
    {
        public static int height { get { return 1920; } }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool isEditor { get { return false; } }
        public static void Quit() { EngineHost.QuitRequested = true; }
    }

    public static class Debug
    {
        /// <summary>Where log lines go; standard output unless the player or a test says otherwise.</summary>
        public static Action<string> output = Console.WriteLine;
        public static void Log(object message) { output(message == null ? "Null" : message.ToString()); }
        public static void LogError(object message) { Log("Error: " + message); }
        public static void LogException(Exception e) { Log(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
    }

    /// <summary>PlayerPrefs kept in a file beside the build output, one "key=value" a line.</summary>
    public static class PlayerPrefs
    {
        static readonly string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        static Dictionary<string, string> prefs;

        static Dictionary<string, string> Prefs
        {
            get
            {
                if (prefs != null) return prefs;
                prefs = new Dictionary<string, string>();
                if (File.Exists(path))
                    foreach (string line in File.ReadAllLines(path))
                    {
                        int eq = line.IndexOf('=');
                        if (eq > 0) prefs[line.Substring(0, eq)] = line.Substring(eq + 1);
                    }
                return prefs;
            }
        }

        public static string GetString(string key) { return Prefs.TryGetValue(key, out string v) ? v : ""; }
        public static void SetString(string key, string value) { Prefs[key] = value; Save(); }
        public static int GetInt(string key) { return int.TryParse(GetString(key), out int v) ? v : 0; }
        public static void SetInt(string key, int value) { SetString(key, value.ToString()); }
        public static void Save() { File.WriteAllLines(path, Prefs.Select(p => p.Key + "=" + p.Value)); }
    }

    public static class SystemInfo
    {
        /// <summary>Stable per machine: a hash of the machine id (or host name).</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                string seed = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
                return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(seed))).ToLowerInvariant();
            }
        }
    }

    public class TextAsset : Object { public string text = ""; }
    public class Sprite : Object { }
    public class AudioClip : Object { }

    /// <summary>Loads from the Resources folder copied next to the build output.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault();
            if (file == null) return null;
            Object asset;
            if (typeof(T) == typeof(TextAsset)) asset = new TextAsset { text = File.ReadAllText(file) };
            else if (typeof(T) == typeof(Sprite)) asset = new Sprite();
            else return null;
            asset.name = Path.GetFileName(path);
            return (T)asset;
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
    }

    public class ParticleSystem : Component
    {
        public struct Particle { public Vector3 position; }
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Material() { }
        public Material(Material source) { color = source.color; name = source.name; }
    }

    public class Renderer : Component
    {
        Material instance;
        public Material sharedMaterial = new Material();
        public Material material { get { return instance ?? (instance = new Material(sharedMaterial)); } set { instance = value; } }
    }

    public class MeshRenderer : Renderer { }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get { GameObject go = GameObject.FindGameObjectWithTag("MainCamera"); return go == null ? null : go.GetComponent<Camera>(); }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>At the end of the frame every object not kept goes and scene n is built.</summary>
        public static void LoadScene(int sceneBuildIndex) { EngineHost.RequestScene(sceneBuildIndex); }
    }
}
