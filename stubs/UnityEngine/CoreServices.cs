// Stand-in for the engine's services (UnityEngine): Time, Debug, PlayerPrefs, Input, Application,
// SystemInfo, Screen, scene management, and the immediate-mode GUI types that only compile here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static partial class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static int frameCount { get; private set; }
        static float scale = 1f;
        public static float timeScale { get { return scale; } set { scale = Math.Max(0f, value); } }

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            deltaTime = step * scale;
            time += deltaTime;
            timeSinceLevelLoad += deltaTime;
            realtimeSinceStartup += step;
        }
        internal static void Reset() { deltaTime = unscaledDeltaTime = time = realtimeSinceStartup = timeSinceLevelLoad = 0; frameCount = 0; scale = 1f; }
    }

    public interface ILogger { bool logEnabled { get; set; } }
    public class Logger : ILogger { public bool logEnabled { get; set; } = true; }

    public static partial class Debug
    {
        public static ILogger unityLogger { get; } = new Logger();
        static void Write(string level, object message)
        {
            if (unityLogger.logEnabled) EngineLoop.Log($"[{level}] {message}");
        }
        public static void Log(object message) => Write("Log", message);
        public static void LogWarning(object message) => Write("Warning", message);
        public static void LogError(object message) => Write("Error", message);
        /// <summary>
        /// Only the exception type, message and first stack line are logged unless GAME_TRACE is
        /// set, whereas Unity logs the full stack trace.
        /// </summary>
        public static void LogException(Exception e) => Write("Exception", $"{e.GetType().Name}: {e.Message}\n{(Environment.GetEnvironmentVariable("GAME_TRACE") != null ? e.ToString() : e.StackTrace?.Split('\n').FirstOrDefault()?.Trim())}");
    }

    // Kept in a file under persistentDataPath, written by Save (the host saves when it stops).
    public static partial class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (JsonProperty kind in JsonDocument.Parse(File.ReadAllText(FilePath)).RootElement.EnumerateObject())
                        foreach (JsonProperty p in kind.Value.EnumerateObject())
                            values[p.Name] = kind.Name == "int" ? p.Value.GetInt32() : kind.Name == "float" ? p.Value.GetSingle() : (object)p.Value.GetString();
                return values;
            }
        }
        internal static void Reload() => values = null;
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetFloat(string key, float value) => Values[key] = value;
        public static void SetString(string key, string value) => Values[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void DeleteKey(string key) => Values.Remove(key);
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            var kinds = new Dictionary<string, Dictionary<string, object>> { ["int"] = new Dictionary<string, object>(), ["float"] = new Dictionary<string, object>(), ["string"] = new Dictionary<string, object>() };
            foreach (var p in Values) kinds[p.Value is int ? "int" : p.Value is float ? "float" : "string"][p.Key] = p.Value;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(kinds));
        }
    }

    public static partial class Input
    {
        static readonly HashSet<KeyCode> typed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        // The host types a key; it reads as down for the next frame.
        public static void Press(KeyCode key) => typed.Add(key);
        /// <summary>
        /// Keys come only from Press in this stub, unlike Unity, which reads the device's keyboard.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        internal static void BeginFrame() { down.Clear(); down.UnionWith(typed); typed.Clear(); }
        internal static void EndFrame() => down.Clear();
        internal static void Reset() { typed.Clear(); down.Clear(); }
    }

    public enum KeyCode { Tab = 9, Escape = 27 }

    public enum RuntimePlatform { WindowsEditor = 7, Android = 11 }
    // The languages the game names (by name, see GameLanguage); any other GAME_LANGUAGE reads as English.
    public enum SystemLanguage { Chinese = 6, English = 10, Japanese = 22, Portuguese = 28, ChineseSimplified = 40, ChineseTraditional = 41 }
    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3 }

    public static partial class Application
    {
        static string Setting(string name, string fallback) => Environment.GetEnvironmentVariable(name) is string v && v.Length > 0 ? v : fallback;
        public static string identifier => Setting("GAME_BUNDLE_ID", "com.example.fpsshooter");
        public static string persistentDataPath
        {
            get
            {
                string dir = Setting("GAME_DATA_DIR", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), identifier));
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/');
        /// <summary>
        /// The language comes from GAME_LANGUAGE, whereas Unity reads it from the operating system.
        /// </summary>
        public static SystemLanguage systemLanguage => Enum.TryParse(Setting("GAME_LANGUAGE", "English"), out SystemLanguage l) ? l : SystemLanguage.English;
        /// <summary>
        /// Always Android in this stub, unlike Unity, which reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static int targetFrameRate { get; set; } = -1;
        public static void Quit() => EngineLoop.Quit();
        /// <summary>
        /// Only logs the URL, whereas Unity opens it in the system's browser.
        /// </summary>
        public static void OpenURL(string url) => EngineLoop.Log($"[OpenURL] {url}");
    }

    public static partial class SystemInfo
    {
        public static string deviceUniqueIdentifier => Environment.GetEnvironmentVariable("GAME_DEVICE_ID") is string id && id.Length > 0 ? id
            : Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName))).ToLowerInvariant();
    }

    public static partial class Screen
    {
        /// <summary>
        /// Width and height come from GAME_SCREEN (default 1920x1080), unlike Unity, which reports
        /// the real screen size.
        /// </summary>
        static int Size(int i) { string[] s = (Environment.GetEnvironmentVariable("GAME_SCREEN") ?? "1920x1080").Split('x'); return int.Parse(s[i]); }
        public static int width => Size(0);
        public static int height => Size(1);
        /// <summary>
        /// Setting this only stores the value, whereas Unity also rotates the screen.
        /// </summary>
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
    }

    public class GUIStyleState { public Texture2D background; public Color textColor; }
    public class GUIStyle { public GUIStyleState normal = new GUIStyleState(); public int fontSize; }
    // Immediate-mode GUI draws nothing here: there is no renderer.
    public static class GUI { public static void Label(Rect position, string text, GUIStyle style) { } }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static partial class SceneManager
    {
        internal static string activeName = "";
        public static Scene GetActiveScene() => new Scene { name = activeName };
        public static void LoadScene(string sceneName) => EngineLoop.RequestScene(sceneName, null);
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            EngineLoop.RequestScene(sceneName, op);
            return op;
        }
    }
}
