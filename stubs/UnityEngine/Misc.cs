// Stand-in for the Unity engine's services: Application, Debug, PlayerPrefs (a file under the data folder), Screen, Input, SystemInfo, JsonUtility and scene loading.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum LogType { Error, Assert, Warning, Log, Exception }
    public enum SystemLanguage { Chinese = 6, English = 10, ChineseSimplified = 40, Unknown = 42 }

    public static partial class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        /// <summary>The data folder (a setting; default: a folder beside the running program).</summary>
        public static string DataFolder = Path.Combine(AppContext.BaseDirectory, "GameData");
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static string persistentDataPath { get { return Dir("persistent"); } }
        public static string streamingAssetsPath { get { return Dir("StreamingAssets"); } }
        public static string dataPath { get { return Dir("Data"); } }
        public static string temporaryCachePath { get { return Dir("cache"); } }
        static string Dir(string sub) { string d = Path.Combine(DataFolder, sub); Directory.CreateDirectory(d); return d.Replace('\\', '/'); }
        public static string version { get; set; } = "1.0.0";
        public static string identifier { get; set; } = "com.example.mathgame";
        public static string productName { get; set; } = "MathGame";
        public static string companyName { get; set; } = "";
        public static string unityVersion { get { return "2019.4.0f1"; } }
        public static bool isEditor { get { return platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.LinuxEditor; } }
        public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
        public static bool isPlaying { get { return true; } }
        public static bool isFocused { get { return true; } }
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = 30;
        /// <summary>
        /// Always gives ChineseSimplified, unlike Unity, which reports the language of the device's
        /// operating system.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return SystemLanguage.ChineseSimplified; } }
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        public static void RegisterLogCallback(LogCallback handler) { logMessageReceived += handler; }
        /// <summary>URLs the program asked the system to open.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();
        public static void OpenURL(string url) { OpenedUrls.Add(url); Debug.Log("OpenURL: " + url); }
        public static bool QuitRequested;
        public static void Quit() { QuitRequested = true; Debug.Log("Application.Quit"); }
        /// <summary>
        /// The exit code is ignored in this stub, unlike Unity, which passes it to the process on
        /// platforms that support it; only QuitRequested is set and a line is logged.
        /// </summary>
        public static void Quit(int exitCode) { Quit(); }
        internal static void Emit(string condition, string stack, LogType type)
        {
            logMessageReceived?.Invoke(condition, stack, type);
            logMessageReceivedThreaded?.Invoke(condition, stack, type);
        }
        internal static void ClearHandlers() { logMessageReceived = null; logMessageReceivedThreaded = null; OpenedUrls.Clear(); QuitRequested = false; }
    }

    public interface ILogger { bool logEnabled { get; set; } LogType filterLogType { get; set; } void Log(object message); }
    class UnityLogger : ILogger
    {
        public bool logEnabled { get; set; } = true;
        public LogType filterLogType { get; set; } = LogType.Log;
        public void Log(object message) { Debug.Log(message); }
    }

    public static partial class Debug
    {
        public static ILogger unityLogger { get; private set; } = new UnityLogger();
        internal static void ResetLogger() { unityLogger = new UnityLogger(); }
        public static bool isDebugBuild { get { return true; } }
        static void Write(LogType type, object message, string stack)
        {
            if (!unityLogger.logEnabled || (type != LogType.Exception && (int)type > (int)unityLogger.filterLogType)) return;
            string text = message?.ToString() ?? "Null";
            string line = (type == LogType.Log ? "" : type + ": ") + text;
            if (type == LogType.Exception && stack != null) line += " " + stack.Split('\n')[0].Trim();
            EngineHost.Log.Add(line);
            if (EngineHost.EchoLog) Console.Error.WriteLine(line);
            Application.Emit(text, stack ?? "", type);
        }
        public static void Log(object message) { Write(LogType.Log, message, null); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Write(LogType.Warning, message, null); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogError(object message) { Write(LogType.Error, message, null); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace); }
        public static void LogException(Exception exception, Object context) { LogException(exception); }
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed", null); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message, null); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void Break() { }
    }

    /// <summary>Saved to a JSON file under Application.persistentDataPath.</summary>
    public static partial class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                {
                    LitJson.JsonData d = LitJson.JsonMapper.ToObject(File.ReadAllText(FilePath));
                    foreach (string k in d.Keys)
                    {
                        LitJson.JsonData v = d[k];
                        values[k] = v.IsInt ? (object)(int)v : v.IsDouble ? (object)(float)(double)v : v.IsLong ? (object)(int)(long)v : (string)v;
                    }
                }
                return values;
            }
        }
        /// <summary>Forgets what is in memory so the next read loads the file again (a new start of the program).</summary>
        public static void Reload() { values = null; }
        public static void Save()
        {
            var d = new LitJson.JsonData();
            d.SetJsonType(LitJson.JsonType.Object);
            foreach (var kv in Values)
                d[kv.Key] = kv.Value is int i ? new LitJson.JsonData(i) : kv.Value is float f ? new LitJson.JsonData((double)f) : new LitJson.JsonData((string)kv.Value);
            File.WriteAllText(FilePath, d.ToJson());
        }
        /// <summary>
        /// Each set writes the whole JSON file at once in this stub, unlike Unity, which keeps
        /// changes in memory until Save or a normal quit.
        /// </summary>
        static void Set(string key, object value) { Values[key] = value; Save(); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Values.TryGetValue(key, out object v) ? (v is float f ? f : v is int i ? i : defaultValue) : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
    }

    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }
    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }
    public struct Resolution { public int width, height, refreshRate; }

    public static partial class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static float dpi { get { return 320f; } }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        public static int sleepTimeout { get; set; }
        public static bool fullScreen { get; set; } = true;
        public static Rect safeArea { get { return new Rect(0, 0, width, height); } }
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
        /// <summary>
        /// The full-screen argument is ignored in this stub, so fullScreen keeps its value, unlike
        /// Unity, which also switches the window mode.
        /// </summary>
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId;
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
        public int tapCount;
    }
    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Home = 278, Menu = 319, Mouse0 = 323 }

    /// <summary>Input as the Host reports it: a mouse (one finger) pressed, moved and released at screen points.</summary>
    public static partial class Input
    {
        static bool held, down, up, pendingDown, pendingUp;
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), pendingKeys = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; private set; }
        public static bool multiTouchEnabled { get; set; }
        public static bool touchSupported { get { return false; } }
        public static bool anyKeyDown { get { return down || keysDown.Count > 0; } }
        public static bool anyKey { get { return held || keysDown.Count > 0; } }
        public static int touchCount { get { return held || up ? 1 : 0; } }
        public static Touch GetTouch(int index)
        {
            return new Touch { position = mousePosition, phase = down ? TouchPhase.Began : up ? TouchPhase.Ended : TouchPhase.Moved, tapCount = 1 };
        }
        public static Touch[] touches { get { return touchCount > 0 ? new[] { GetTouch(0) } : new Touch[0]; } }
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        /// <summary>
        /// Always false in this stub, unlike Unity, which is true in the frame a key is released;
        /// PressKey only makes a key read as down for one frame.
        /// </summary>
        public static bool GetKeyUp(KeyCode key) { return false; }
        public static bool GetKey(KeyCode key) { return keysDown.Contains(key); }
        /// <summary>
        /// Always 0 in this stub, unlike Unity, which returns the configured axis value and throws
        /// for an axis name it does not know.
        /// </summary>
        public static float GetAxis(string name) { return 0; }

        /// <summary>The Host: the mouse goes down at this screen point in the next frame.</summary>
        public static void Press(Vector3 screenPoint) { mousePosition = screenPoint; pendingDown = true; }
        /// <summary>The Host: the held mouse moves to this screen point.</summary>
        public static void Move(Vector3 screenPoint) { mousePosition = screenPoint; }
        /// <summary>The Host: the mouse comes up in the next frame.</summary>
        public static void Release() { pendingUp = true; }
        public static void PressKey(KeyCode key) { pendingKeys.Add(key); }
        internal static void BeginFrame()
        {
            keysDown.Clear();
            foreach (KeyCode k in pendingKeys) keysDown.Add(k);
            pendingKeys.Clear();
            down = up = false;
            if (pendingDown) { down = held = true; pendingDown = false; }
            else if (pendingUp) { up = true; held = false; pendingUp = false; }
        }
        internal static void Clear() { held = down = up = pendingDown = pendingUp = false; keysDown.Clear(); pendingKeys.Clear(); }
    }

    public static partial class SystemInfo
    {
        public static string deviceModel { get { return "Stand-in Device"; } }
        public static string deviceName { get { return "stand-in"; } }
        public static string deviceUniqueIdentifier { get; set; } = "0123456789abcdef0123456789abcdef";
        public static string operatingSystem { get { return "Android OS 10 / API-29"; } }
        public static int systemMemorySize { get { return 4096; } }
        public static int graphicsMemorySize { get { return 1024; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
    }

    /// <summary>Public fields of plain classes to and from JSON, as the engine's serializer does (through LitJson).</summary>
    public static partial class JsonUtility
    {
        public static T FromJson<T>(string json) { return string.IsNullOrEmpty(json) ? default(T) : LitJson.JsonMapper.ToObject<T>(json); }
        public static object FromJson(string json, Type type) { return LitJson.JsonMapper.ToObject(json, type); }
        public static void FromJsonOverwrite(string json, object target)
        {
            object read = LitJson.JsonMapper.ToObject(json, target.GetType());
            foreach (var f in target.GetType().GetFields()) f.SetValue(target, f.GetValue(read));
        }
        public static string ToJson(object obj) { return obj == null ? "" : LitJson.JsonMapper.ToJson(obj); }
        /// <summary>
        /// prettyPrint is ignored in this stub, unlike Unity, which indents the output when it is
        /// true.
        /// </summary>
        public static string ToJson(object obj, bool prettyPrint) { return ToJson(obj); }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public partial struct Scene
    {
        internal string sceneName;
        internal int index;
        public string name { get { return sceneName; } }
        public int buildIndex { get { return index; } }
        public bool isLoaded { get { return sceneName != null; } }
        public bool IsValid() { return sceneName != null; }
        public string path { get { return sceneName; } }
        public GameObject[] GetRootGameObjects() { return EngineHost.Roots().Where(g => !g.keepOnLoad).ToArray(); }
    }

    /// <summary>Scenes are not written: a loaded scene makes the root objects that the Host's scene table names.</summary>
    public static partial class SceneManager
    {
        /// <summary>Scene name -> builder of its root objects (set by the Host).</summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static readonly List<string> BuildOrder = new List<string>();
        static Scene active;
        static string pending;
        static AsyncOperation pendingOp;
        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityEngine.Events.UnityAction<Scene> sceneUnloaded;
        public static event UnityEngine.Events.UnityAction<Scene, Scene> activeSceneChanged;
        /// <summary>
        /// Fixed at 1 in this stub, unlike Unity, which counts every loaded scene.
        /// </summary>
        public static int sceneCount { get { return 1; } }
        public static int sceneCountInBuildSettings { get { return BuildOrder.Count; } }

        public static Scene GetActiveScene() { return active; }
        public static Scene GetSceneAt(int index) { return active; }
        public static Scene GetSceneByName(string name) { return active.sceneName == name ? active : new Scene(); }
        /// <summary>
        /// Returns true without changing the active scene, unlike Unity, which makes the given
        /// loaded scene active and returns false when it cannot.
        /// </summary>
        public static bool SetActiveScene(Scene scene) { return true; }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(int index) { LoadScene(BuildOrder[index]); }
        /// <summary>
        /// The mode is ignored in this stub: an Additive load still clears the current roots in
        /// LoadNow and reports Single, unlike Unity, which keeps the loaded scenes and adds the new
        /// one.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (!Scenes.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            pending = sceneName;
        }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int index) { return LoadSceneAsync(BuildOrder[index]); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            LoadScene(sceneName, mode);
            if (pending != sceneName) return null;
            pendingOp = new AsyncOperation();
            pendingOp.progressValue = 0.9f;
            return pendingOp;
        }
        /// <summary>
        /// Nothing is unloaded and the operation is done at once in this stub, unlike Unity, which
        /// removes the scene's objects over the following frames.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName) { var op = new AsyncOperation(); op.SetDone(); return op; }
        public static AsyncOperation UnloadSceneAsync(Scene scene) { return UnloadSceneAsync(scene.name); }

        /// <summary>Loads a scene at once (the Host's `scene NAME`, and the end of the frame in which one was asked for).</summary>
        public static void LoadNow(string sceneName)
        {
            Scene old = active;
            if (old.sceneName != null) sceneUnloaded?.Invoke(old);
            EngineHost.ClearScene();
            active = new Scene { sceneName = sceneName, index = BuildOrder.IndexOf(sceneName) };
            Scenes[sceneName]();
            EngineHost.SpawnBuilt();
            activeSceneChanged?.Invoke(old, active);
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }

        internal static void ProcessPending()
        {
            if (pending == null) return;
            if (pendingOp != null && !pendingOp.allowSceneActivation) return;
            string name = pending;
            AsyncOperation op = pendingOp;
            pending = null; pendingOp = null;
            LoadNow(name);
            op?.SetDone();
        }
        internal static void Clear() { pending = null; pendingOp = null; active = new Scene(); sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null; }
    }
}
