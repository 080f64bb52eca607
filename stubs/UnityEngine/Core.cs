// Stand-in for the Unity engine's Time, Input, Application, Screen, PlayerPrefs, Resources, assets, Debug and attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal static double Now;
        public static float time => (float)Now;
        /// <summary>
        /// deltaTime and unscaledDeltaTime are only ever set by Advance, always to a fixed 1/60 s.
        /// Unity instead measures each real frame.
        /// </summary>
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static int frameCount { get; private set; }
        internal static void Reset() { Now = 0; deltaTime = unscaledDeltaTime = 0f; frameCount = 0; }
        internal static void Advance() { deltaTime = unscaledDeltaTime = 1f / 60f; Now += 1.0 / 60.0; frameCount++; }
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, Delete, Home, End, Menu,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        UpArrow, DownArrow, RightArrow, LeftArrow, LeftShift, RightShift, LeftControl, RightControl,
    }

    public static class Input
    {
        public static Vector3 mousePosition => StandInEngine.MousePosition;
        public static bool GetKey(KeyCode key) => StandInEngine.KeysDown.Contains(key);
        /// <summary>
        /// GetKeyDown reads the same key set as GetKey here, so the two give the same answer. In
        /// Unity, GetKeyDown is true only on the frame the key went down.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => StandInEngine.KeysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => StandInEngine.KeysUp.Contains(key);
        public static bool GetKey(string name) => GetKey(Key(name));
        public static bool GetKeyDown(string name) => GetKeyDown(Key(name));
        public static bool GetKeyUp(string name) => GetKeyUp(Key(name));

        static KeyCode Key(string name)
        {
            var n = name.Replace(" ", "");
            if (n.Length == 1 && char.IsDigit(n[0])) n = "Alpha" + n;
            if (n == "up" || n == "down" || n == "left" || n == "right") n += "Arrow";
            if (n == "enter") n = "Return";
            if (Enum.TryParse(n, true, out KeyCode k)) return k;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor, WebGLPlayer }

    public static class Application
    {
        /// <summary>
        /// Always Android in this stub, unlike Unity, which reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string persistentDataPath { get; internal set; } = Path.Combine(AppContext.BaseDirectory, "PersistentData");
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static bool isPlaying => true;
        public static string version => "1.0";
        public static int targetFrameRate { get; set; } = -1;
        public static void Quit() { Debug.Log("Application.Quit"); StandInEngine.QuitRequested = true; }
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); StandInEngine.LastOpenedUrl = url; }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 720;
        public static int height { get; private set; } = 1280;
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
        internal static void Reset() => SetResolution(720, 1280, true);
    }

    // Kept as one JSON file, prefs.json, in Application.persistentDataPath; written on every change.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> s_values = new Dictionary<string, string>();
        static string FilePath => Path.Combine(Application.persistentDataPath, "prefs.json");

        internal static void Load()
        {
            s_values.Clear();
            if (!File.Exists(FilePath)) return;
            foreach (var p in JObject.Parse(File.ReadAllText(FilePath)).Properties())
                s_values[p.Name] = (string)p.Value;
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(s_values, Formatting.Indented));
        }

        /// <summary>
        /// Each SetString writes the whole file at once here, unlike Unity, which keeps changes in
        /// memory until Save or quit.
        /// </summary>
        public static void SetString(string key, string value) { s_values[key] = value; Save(); }
        public static string GetString(string key, string defaultValue = "") => s_values.TryGetValue(key, out var v) ? v : defaultValue;
        public static bool HasKey(string key) => s_values.ContainsKey(key);
        public static void DeleteAll() { s_values.Clear(); Save(); }
    }

    public static class Resources
    {
        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type)
        {
            // Only a file named path plus .txt is read from disk, and always as a TextAsset;
            // anything else must already be registered, unlike Unity, which loads any asset type.
            var file = Path.Combine(StandInEngine.ResourcesFolder, path + ".txt");
            if (!StandInEngine.Registered.TryGetValue(path, out var o) && File.Exists(file))
                StandInEngine.Registered[path] = o = new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
            if (o is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return type.IsInstanceOfType(o) ? o : null;
        }
        /// <summary>
        /// Frees nothing; the operation only reports done one frame later.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation(1);
    }

    public class TextAsset : Object
    {
        readonly byte[] m_bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) => m_bytes = Encoding.UTF8.GetBytes(text);
        internal TextAsset(byte[] bytes) => m_bytes = bytes;
        public byte[] bytes => m_bytes;
        public string text => new StreamReader(new MemoryStream(m_bytes), Encoding.UTF8, true).ReadToEnd();
        public override string ToString() => text;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            StandInEngine.Send(so, "Awake");
            StandInEngine.Send(so, "OnEnable");
            return so;
        }
    }

    public class Logger
    {
        public bool logEnabled { get; set; } = true;
    }

    // Writes to stderr.
    public static class Debug
    {
        public static Logger unityLogger { get; } = new Logger();
        static void Write(string kind, object message)
        {
            if (unityLogger.logEnabled) Console.Error.WriteLine("[" + kind + "] " + (message ?? "Null"));
        }
        public static void Log(object message) => Write("Log", message);
        public static void Log(object message, Object context) => Write("Log", message);
        public static void LogWarning(object message) => Write("Warning", message);
        public static void LogWarning(object message, Object context) => Write("Warning", message);
        public static void LogError(object message) => Write("Error", message);
        public static void LogError(object message, Object context) => Write("Error", message);
        public static void LogException(Exception exception) => Write("Exception", exception);
        public static void LogFormat(string format, params object[] args) => Write("Log", string.Format(format, args));
        public static void LogWarningFormat(string format, params object[] args) => Write("Warning", string.Format(format, args));
        public static void LogErrorFormat(string format, params object[] args) => Write("Error", string.Format(format, args));
        public static void Break() => Write("Log", "Debug.Break (no editor to pause)");
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) => m_Type0 = requiredComponent;
        public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) => m_Type1 = requiredComponent2;
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) => m_Type2 = requiredComponent3;
    }
}
