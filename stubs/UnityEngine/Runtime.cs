// Stand-in for Unity's runtime services: Time (advanced only by the player's frames), Random (a
// real generator), Debug (one console line per message), Application, PlayerPrefs (persisted to a
// file under persistentDataPath), Resources, SceneManager, Input, Screen and the attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            time = deltaTime = 0f;
            frameCount = 0;
        }
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        public static void InitState(int seed) { generator = new System.Random(seed); }

        /// <summary>An int in [min, max); max when min >= max, as Unity gives min.</summary>
        public static int Range(int min, int max) { return min >= max ? min : generator.Next(min, max); }

        /// <summary>A float in [min, max], both ends included.</summary>
        public static float Range(float min, float max) { return min + (float)generator.NextDouble() * (max - min); }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        static void Write(LogType type, string message)
        {
            string mark = type == LogType.Log ? "" : "[" + type + "] ";
            Console.WriteLine(mark + message);
            Application.Raise(message, type);
        }

        public static void Log(object message) { Write(LogType.Log, message?.ToString() ?? "Null"); }
        public static void LogWarning(object message) { Write(LogType.Warning, message?.ToString() ?? "Null"); }
        public static void LogError(object message) { Write(LogType.Error, message?.ToString() ?? "Null"); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }

        public static void LogException(Exception e)
        {
            Write(LogType.Exception, e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace);
        }
    }

    public enum RuntimePlatform { WindowsPlayer, LinuxPlayer, OSXPlayer, Android, IPhonePlayer, WindowsEditor }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        static string dataFolder;

        /// <summary>Set by the host (a command-line option or GAME_DATA_DIR); default a folder beside the program.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = dataFolder ?? Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(AppContext.BaseDirectory, "data");
                Directory.CreateDirectory(path);
                return path;
            }
            set { dataFolder = value; }
        }

        public static string dataPath { get { return AppContext.BaseDirectory; } }

        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

        public static string identifier { get; set; } = "com.games.prison";

        public static string version { get; set; } = "1.0";

        /// <summary>
        /// Always LinuxPlayer, whatever the host system; Unity reports the platform the player
        /// actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        /// <summary>Reachable unless GAME_OFFLINE=1.</summary>
        public static NetworkReachability internetReachability
        {
            get
            {
                return Environment.GetEnvironmentVariable("GAME_OFFLINE") == "1"
                    ? NetworkReachability.NotReachable
                    : NetworkReachability.ReachableViaLocalAreaNetwork;
            }
        }

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>
        /// Listeners here always get an empty stack trace, so LogException's trace reaches them
        /// only inside the condition text; Unity passes the captured trace as the second argument.
        /// </summary>
        internal static void Raise(string message, LogType type) { logMessageReceived?.Invoke(message, "", type); }

        /// <summary>
        /// This only writes a log line; Unity hands the URL to the system to open.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                string path = FilePath;
                if (values != null && loadedFrom == path) return values;
                values = new Dictionary<string, string>();
                loadedFrom = path;
                if (File.Exists(path))
                    foreach (string line in File.ReadAllLines(path))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
                    }
                return values;
            }
        }

        /// <summary>
        /// Every change rewrites the whole file at once, and so does a successful DeleteKey; Unity
        /// keeps changes in memory until Save is called or the application quits.
        /// </summary>
        static void Set(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        public static void Save()
        {
            File.WriteAllLines(FilePath, Values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key)) Save();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string v;
            int result;
            return Values.TryGetValue(key, out v) && int.TryParse(v, out result) ? result : defaultValue;
        }

        public static void SetInt(string key, int value) { Set(key, value.ToString()); }

        public static string GetString(string key, string defaultValue = "")
        {
            string v;
            return Values.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static void SetString(string key, string value) { Set(key, value); }
    }

    public class TextAsset : Object
    {
        readonly string content;

        public TextAsset(string text) { content = text; }

        public string text { get { return content; } }

        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(content); } }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();

        internal static void Clear() { placeholders.Clear(); }

        static string FindFile(string path)
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            string name = Path.GetFileName(full);
            return Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name || Path.GetFileName(f) == name);
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type type)
        {
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                GameObject prefab = Player.GetPrefab(path);
                if (prefab != null || type == typeof(GameObject)) return prefab;
            }
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                string file = FindFile(path);
                if (file == null) return null;
                return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            if (typeof(Component).IsAssignableFrom(type))
                return Player.GetPrefab(path)?.GetComponent(type);
            // Missing art and sound: a blank placeholder named after the path.
            string key = type.Name + ":" + path;
            Object placeholder;
            // Unity returns null when no asset exists at the path; here a Sprite, Texture2D,
            // AudioClip or Font always gets a blank object, and a repeated path and type give back
            // the same instance until Clear.
            if (!placeholders.TryGetValue(key, out placeholder))
            {
                placeholder = Placeholder(type, Path.GetFileName(path));
                if (placeholder == null) return null;
                placeholders[key] = placeholder;
            }
            return placeholder;
        }

        static Object Placeholder(Type type, string name)
        {
            Object o;
            if (type == typeof(Sprite)) o = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
            else if (type == typeof(Texture2D)) o = new Texture2D(1, 1);
            else if (type == typeof(AudioClip)) o = AudioClip.Blank(name, 1f);
            else if (type == typeof(Font)) o = new Font();
            else return null;
            o.name = name;
            return o;
        }
    }

    public static class Input
    {
        /// <summary>
        /// Always zero; Unity reports the device's accelerometer.
        /// </summary>
        public static Vector3 acceleration { get { return Vector3.zero; } }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public abstract class PropertyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored, so nothing is ever added; Unity adds the required component to the
        /// GameObject along with this one.
        /// </summary>
        public RequireComponent(Type type) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads at the end of this frame, or in the next frame when called between frames, as Unity does.</summary>
        public static void LoadScene(int sceneBuildIndex) { Player.RequestScene(sceneBuildIndex); }

        public static void LoadScene(string sceneName) { Player.RequestScene(sceneName); }
    }
}
