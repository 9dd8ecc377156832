// Stand-in for Unity's runtime services (UnityEngine: Time, Debug, PlayerPrefs kept in a file,
// Application, Screen, QualitySettings, Resources, TextAsset) and UnityEngine.SceneManagement over Engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Never restarts on a scene load in this stub, unlike Unity, where it counts from each
        /// level load.
        /// </summary>
        public static float timeSinceLevelLoad { get { return time; } }
        /// <summary>
        /// Advances only through Advance with each frame step, not with the wall clock as in Unity.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// Same as time here, not stepped by fixedDeltaTime as in Unity.
        /// </summary>
        public static float fixedTime { get { return time; } }
        /// <summary>
        /// Gives deltaTime with no smoothing, unlike Unity.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            frameCount++;
        }
        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static bool isDebugBuild { get { return true; } }
        public static void Log(object message) { Console.WriteLine(message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception e) { Console.WriteLine("Exception: " + e); }
        public static void DrawLine(Vector3 a, Vector3 b) { }
        public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
        public static void DrawRay(Vector3 a, Vector3 d) { }
        public static void DrawRay(Vector3 a, Vector3 d, Color c) { }
    }

    /// <summary>Kept in PlayerPrefs.json under Application.persistentDataPath; written on Save and at exit.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;
        static bool hooked;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values != null) return values;
                if (!hooked) { hooked = true; AppDomain.CurrentDomain.ProcessExit += (s, e) => Save(); }
                values = File.Exists(FilePath)
                    ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                    : new Dictionary<string, JsonElement>();
                return values;
            }
        }

        internal static void Reload() { values = null; }

        static void Set(string key, object v) { Values[key] = JsonSerializer.SerializeToElement(v); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue = 0)
        {
            JsonElement e;
            int i;
            // A whole number stored with SetFloat reads back here as an int, whereas Unity gives
            // the default when the key was stored as another type.
            return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out i) ? i : defaultValue;
        }
        public static float GetFloat(string key, float defaultValue = 0f)
        {
            JsonElement e;
            return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue;
        }
        public static string GetString(string key, string defaultValue = "")
        {
            JsonElement e;
            return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void DeleteAll() { Values.Clear(); }
        public static void Save()
        {
            if (values == null) return;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum SystemLanguage { English = 10, Italian = 21, Unknown = 43 }

    public static class Application
    {
        internal static string persistentDataPathValue = Environment.GetEnvironmentVariable("GAME_DATA_PATH")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "babycare-game");
        public static string persistentDataPath { get { return persistentDataPathValue; } }
        public static string version { get { return "1.0"; } }
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>The last URL the game asked to open; nothing is opened.</summary>
        public static string openedURL { get; private set; }
        public static void OpenURL(string url) { openedURL = url; Debug.Log("[open url] " + url); }
        /// <summary>
        /// Only logs in this stub, whereas Unity's Quit ends the player.
        /// </summary>
        public static void Quit() { Debug.Log("[quit]"); }
        internal static void Reset() { openedURL = null; platform = RuntimePlatform.Android; systemLanguage = SystemLanguage.English; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        /// <summary>
        /// Fixed at 160 here rather than the device's value as in Unity.
        /// </summary>
        public static float dpi { get { return 160f; } }
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        internal static void SetSize(int w, int h) { width = w; height = h; }
    }

    public enum ShadowQuality { Disable, HardOnly, All }

    public static class QualitySettings
    {
        public static string[] names { get; } = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra", "Shadows Off", "No Shadows", "Room" };
        static int level = 2;
        public static ShadowQuality shadows { get; set; } = ShadowQuality.All;
        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = Mathf.Clamp(index, 0, names.Length - 1); }
        internal static void Reset() { level = 2; shadows = ShadowQuality.All; }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            Object o;
            return Engine.Resources.TryGetValue(path, out o) ? o : null;
        }
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
        public static Object Load(string path, Type type) { var o = Load(path); return type.IsInstanceOfType(o) ? o : null; }
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
    }

    /// <summary>A text file among the assets.</summary>
    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }

    public class ShaderVariantCollection : Object
    {
        public bool isWarmedUp { get; private set; }
        public void WarmUp() { isWarmedUp = true; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public bool isLoaded { get { return name != null; } }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        /// <summary>As in Unity, the load completes at the end of this frame.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Engine.QueueLoad(sceneName, mode == LoadSceneMode.Additive); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Engine.QueueLoad(sceneName, mode == LoadSceneMode.Additive); }
        public static AsyncOperation UnloadSceneAsync(string sceneName) { return Engine.Unload(sceneName); }
        public static Scene GetActiveScene() { return new Scene { name = Engine.ActiveSceneName }; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, AudioMixerSnapshot> snapshots = new Dictionary<string, AudioMixerSnapshot>();
        /// <summary>The snapshot last transitioned to.</summary>
        public AudioMixerSnapshot current { get; internal set; }
        public AudioMixerSnapshot FindSnapshot(string name)
        {
            AudioMixerSnapshot s;
            // Any name gets a snapshot made on demand in this stub, whereas Unity returns null for
            // a snapshot the mixer does not have.
            if (!snapshots.TryGetValue(name, out s)) snapshots[name] = s = new AudioMixerSnapshot { name = name, audioMixer = this };
            return s;
        }
    }

    public class AudioMixerSnapshot : Object
    {
        public AudioMixer audioMixer { get; internal set; }
        /// <summary>
        /// In this stub, timeToReach is ignored and the switch is instant, unlike Unity, which
        /// blends to the snapshot over that time.
        /// </summary>
        public void TransitionTo(float timeToReach) { audioMixer.current = this; }
    }
}
