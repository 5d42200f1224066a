// Stand-in for Unity's platform services (not Unity's code): Application, Debug (console + kept lines via
// Application.logMessageReceived), Screen, PlayerPrefs (a file under persistentDataPath), Resources (files
// under a "Resources" folder next to the program), TextAsset and Input.location (no fix unless the host
// gives one). Values the player would supply are settable by the host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Application
    {
        static string dataPath;
        static string appVersion;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void RaiseLog(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);

        /// <summary>
        /// Always a desktop player chosen from the host OS, and isMobilePlatform is fixed at false,
        /// so mobile-only branches of the game never run here.
        /// </summary>
        public static RuntimePlatform platform =>
            OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        public static bool isMobilePlatform => false;
        public static bool isPlaying => true;
        public static bool runInBackground { get; set; }

        // The host may point this elsewhere (stand-in setter); the folder is created on first use.
        public static string persistentDataPath
        {
            get
            {
                dataPath ??= Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) is { Length: > 0 } local ? local : Path.GetTempPath(),
                    "WalkingSkeleton");
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set => dataPath = value;
        }

        // The game assembly's version ("WalkingSkeleton", else the entry assembly), without build metadata.
        public static string version
        {
            get
            {
                if (appVersion != null) return appVersion;
                Assembly game = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == "WalkingSkeleton") ?? Assembly.GetEntryAssembly();
                string v = game?.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion ?? game?.GetName().Version?.ToString() ?? "0.0.0";
                return appVersion = v.Split('+')[0];
            }
        }

        /// <summary>
        /// Only writes a log line, whereas Unity hands the link to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log($"[OpenURL] {url}");
    }

    public static class Debug
    {
        static readonly object gate = new object();

        // Stand-in switch: echo log lines to standard error (the host may turn it off).
        public static bool echoToConsole = true;

        public static void Log(object message) => Write(LogType.Log, message?.ToString() ?? "Null", "");
        public static void LogWarning(object message) => Write(LogType.Warning, message?.ToString() ?? "Null", "");
        public static void LogError(object message) => Write(LogType.Error, message?.ToString() ?? "Null", "");
        public static void LogException(Exception exception) => Write(LogType.Exception, $"{exception.GetType().Name}: {exception.Message}", exception.StackTrace ?? "");

        static void Write(LogType type, string text, string stack)
        {
            lock (gate)
            {
                if (echoToConsole) Console.Error.WriteLine(type == LogType.Log ? text : $"{type}: {text}");
                Application.RaiseLog(text, stack, type);
            }
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Settable, with fixed defaults, whereas Unity's width and height are read-only and come
        /// from the display; safeArea here always covers the whole screen, with no insets.
        /// </summary>
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
        public static Rect safeArea => new Rect(0f, 0f, width, height);
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;
        static string loadedFrom;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values != null && loadedFrom == FilePath) return values;
                loadedFrom = FilePath;
                try { values = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(loadedFrom)); }
                catch (Exception) { values = null; }
                return values ??= new Dictionary<string, JsonElement>();
            }
        }

        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : defaultValue;
        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = JsonSerializer.SerializeToElement(value);
        public static void SetString(string key, string value) => Values[key] = JsonSerializer.SerializeToElement(value ?? "");
        public static void DeleteKey(string key) => Values.Remove(key);
        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        internal static void Unload()
        {
            if (values != null && Directory.Exists(Path.GetDirectoryName(loadedFrom))) File.WriteAllText(loadedFrom, JsonSerializer.Serialize(values));
            values = null;
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] bytes;
        internal TextAsset(byte[] data) { bytes = data; }
        public string text => System.Text.Encoding.UTF8.GetString(bytes);
    }

    // Loads from the "Resources" folders next to the program (and any root the host adds); null when absent.
    public static class Resources
    {
        public static readonly List<string> Roots = new List<string> { Path.Combine(AppContext.BaseDirectory, "Resources") };
        static readonly Dictionary<(string, Type), (Object asset, DateTime written)> loaded = new Dictionary<(string, Type), (Object, DateTime)>();

        // The same file gives the same asset until it is destroyed or the file changes.
        public static T Load<T>(string path) where T : Object
        {
            foreach (string root in Roots)
            {
                string dir = Path.GetDirectoryName(Path.Combine(root, path));
                if (!Directory.Exists(dir)) continue;
                foreach (string file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
                {
                    if (Path.GetFileNameWithoutExtension(file) != Path.GetFileName(path)) continue;
                    DateTime written = File.GetLastWriteTimeUtc(file);
                    if (loaded.TryGetValue((file, typeof(T)), out var cached) && cached.asset != null && cached.written == written) return (T)cached.asset;
                    Object asset = Read(file, typeof(T));
                    if (asset == null) continue;
                    asset.name = Path.GetFileName(path);
                    loaded[(file, typeof(T))] = (asset, written);
                    return (T)asset;
                }
            }
            return null;
        }

        static Object Read(string file, Type type)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            if (ext == ".meta") return null;
            if (ext == ".uxml") return type.IsAssignableFrom(typeof(UIElements.VisualTreeAsset)) ? UIElements.VisualTreeAsset.FromUxml(File.ReadAllText(file)) : null;
            if (ext == ".png" || ext == ".jpg" || ext == ".jpeg")
            {
                if (!type.IsAssignableFrom(typeof(Texture2D)) && type != typeof(Sprite)) return null;
                var tex = new Texture2D(2, 2);
                if (!tex.LoadImage(File.ReadAllBytes(file))) return null;
                return type == typeof(Sprite) ? Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)) : tex;
            }
            if (type.IsAssignableFrom(typeof(TextAsset))) return new TextAsset(File.ReadAllBytes(file));
            if (typeof(ScriptableObject).IsAssignableFrom(type) && ext == ".asset") return (Object)Activator.CreateInstance(type, true);
            return null;
        }

        /// <summary>
        /// Gives a new Font for any path, even one Unity does not ship, and null for every other
        /// type, whereas Unity also serves other built-in assets such as meshes.
        /// </summary>
        public static T GetBuiltinResource<T>(string path) where T : Object =>
            typeof(T) == typeof(Font) ? (T)(Object)new Font { name = path } : null;
    }

    public enum LocationServiceStatus { Stopped, Initializing, Running, Failed }

    public struct LocationInfo
    {
        public float latitude { get; internal set; }
        public float longitude { get; internal set; }
        public float horizontalAccuracy { get; internal set; }
    }

    // The device location service: without a fix from the host it reports itself disabled, as a desktop does.
    public class LocationService
    {
        bool started, hasFix;

        public bool isEnabledByUser => hasFix;
        public LocationServiceStatus status { get; private set; } = LocationServiceStatus.Stopped;
        public LocationInfo lastData { get; private set; }

        public void Start()
        {
            started = true;
            // Jumps straight to Running or Failed, skipping the Initializing status that Unity
            // reports while it waits for the first fix.
            status = hasFix ? LocationServiceStatus.Running : LocationServiceStatus.Failed;
        }

        internal void ClearFix() { hasFix = false; status = LocationServiceStatus.Stopped; }

        public void Stop()
        {
            started = false;
            status = LocationServiceStatus.Stopped;
        }

        // Stand-in hook: the host gives the device a position fix.
        public void SetFix(double latitude, double longitude, float accuracyMeters = 5f)
        {
            hasFix = true;
            lastData = new LocationInfo
            {
                latitude = (float)latitude, longitude = (float)longitude, horizontalAccuracy = accuracyMeters,
            };
            if (started) status = LocationServiceStatus.Running;
        }
    }

    public static class Input
    {
        public static LocationService location { get; } = new LocationService();
    }
}

namespace UnityEngine.UI
{
    // Placeholder: the game imports this namespace but uses nothing from it.
    public sealed class CanvasScaler { }
}

namespace UnityEngine.SceneManagement
{
    // Placeholder: the game imports this namespace but uses nothing from it.
    public static class SceneManager { }
}

namespace TMPro
{
    // Placeholder: the game imports this namespace but uses nothing from it.
    public sealed class TextMeshProUGUI { }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        /// <summary>
        /// Searches for any EventSystem component on each read, instead of returning the one Unity
        /// tracks as current when an EventSystem is enabled.
        /// </summary>
        public static EventSystem current => FindAnyObjectByType<EventSystem>();
    }
}
