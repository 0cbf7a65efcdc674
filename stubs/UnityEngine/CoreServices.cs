// Stand-in for Unity's static services (Time, Debug, Resources, PlayerPrefs, Application, Screen, Input,
// Handheld) and attributes: plain C#, state set by the host (Engine), files under persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal static float s_fixedAccumulator;
        internal static bool s_inFixed;
        static float s_delta;
        /// <summary>
        /// Every frame counts as exactly 0.02 seconds, whatever the wall clock or targetFrameRate,
        /// so time and realtimeSinceStartup advance by fixed steps instead of measured time.
        /// </summary>
        const float FrameSeconds = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float deltaTime { get { return s_inFixed ? fixedDeltaTime : s_delta; } }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        internal static void BeginFrame()
        {
            frameCount++;
            unscaledDeltaTime = FrameSeconds;
            s_delta = FrameSeconds * timeScale;
            time += s_delta;
            realtimeSinceStartup += FrameSeconds;
        }
        internal static void ResetTime()
        {
            timeScale = 1f; fixedDeltaTime = 0.02f; s_delta = 0f; unscaledDeltaTime = 0f; time = 0f;
            realtimeSinceStartup = 0f; frameCount = 0; s_fixedAccumulator = 0f; s_inFixed = false;
        }
    }

    public static class Debug
    {
        static void Write(string level, object message)
        {
            string line = level + message;
            Engine.Log.Add(line);
            if (Engine.EchoLog) Console.WriteLine(line);
        }
        public static void Log(object message) { Write("", message); }
        /// <summary>
        /// The context object is ignored here, while Unity uses it to highlight the object in the
        /// editor.
        /// </summary>
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogError(object message, Object context) { Write("Error: ", message); }
        public static void LogErrorFormat(string format, params object[] args) { Write("Error: ", string.Format(format, args)); }
        /// <summary>
        /// The DrawRay overloads draw nothing in this stub.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }

    /// <summary>Prefabs the host registered under a path, else files under the output's Resources folder.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        internal static void ResetCache() { s_cache.Clear(); }

        static Object FromFile(string file)
        {
            if (s_cache.TryGetValue(file, out Object o)) return o;
            string name = Path.GetFileNameWithoutExtension(file);
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".txt": case ".json": case ".csv": o = new TextAsset(File.ReadAllText(file)); break;
                // Images and sounds give empty Sprite and AudioClip objects with no data read from
                // the file, unlike Unity, and extensions outside this switch give null.
                case ".png": o = new Sprite(); break;
                case ".wav": o = new AudioClip(); break;
                case ".ttf": o = new Font(); break;
                default: return null;
            }
            o.name = name;
            s_cache[file] = o;
            return o;
        }

        static IEnumerable<string> Files(string folder, bool recursive)
        {
            string dir = Path.Combine(Root, folder);
            if (!Directory.Exists(dir)) return Enumerable.Empty<string>();
            return Directory.GetFiles(dir, "*", recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly).OrderBy(f => f, StringComparer.Ordinal);
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            GameObject prefab = Engine.Prefab(path);
            if (prefab != null && type.IsInstanceOfType(prefab)) return prefab;
            string folder = Path.GetDirectoryName(path) ?? "";
            string name = Path.GetFileName(path);
            foreach (string f in Files(folder, false))
                if (Path.GetFileNameWithoutExtension(f) == name)
                {
                    Object o = FromFile(f);
                    if (o != null && type.IsInstanceOfType(o)) return o;
                }
            return null;
        }
        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
        public static Object[] LoadAll(string path, Type type)
        {
            List<Object> list = new List<Object>();
            foreach (string p in Engine.PrefabPaths().ToList())
                if (p.StartsWith(path.TrimEnd('/') + "/") || path == "") { Object o = Engine.Prefab(p); if (type.IsInstanceOfType(o)) list.Add(o); }
            foreach (string f in Files(path, true)) { Object o = FromFile(f); if (o != null && type.IsInstanceOfType(o)) list.Add(o); }
            return list.ToArray();
        }
    }

    /// <summary>Kept in a file under Application.persistentDataPath, written on every change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_values;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

        internal static void Unload() { s_values = null; }

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_values != null) return s_values;
                s_values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        string[] p = line.Split('\t');
                        if (p.Length != 3) continue;
                        string key = Uri.UnescapeDataString(p[1]), val = Uri.UnescapeDataString(p[2]);
                        s_values[key] = p[0] == "i" ? int.Parse(val, CultureInfo.InvariantCulture) : p[0] == "f" ? float.Parse(val, CultureInfo.InvariantCulture) : (object)val;
                    }
                return s_values;
            }
        }

        /// <summary>
        /// Every set rewrites the whole file at once, where Unity holds values in memory until Save
        /// or quit.
        /// </summary>
        static void Set(string key, object value) { Values[key] = value; Save(); }
        public static void Save()
        {
            if (s_values == null) return;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, s_values.Select(kv =>
                (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(kv.Key) + "\t" +
                Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
        }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }
    public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown }

    public static class Application
    {
        public static string persistentDataPath { get; internal set; } = Path.Combine(Path.GetTempPath(), "unity-standin");
        /// <summary>
        /// platform and systemLanguage are settable here, while in Unity they are read-only and
        /// report the real device.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Always true here, unlike Unity, where it is false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        /// <summary>No browser here: the address is appended to openurl.log.</summary>
        public static void OpenURL(string url) { File.AppendAllText(Path.Combine(persistentDataPath, "openurl.log"), url + "\n"); }
        /// <summary>Nothing is drawn: a blank file stands for the screenshot.</summary>
        public static void CaptureScreenshot(string filename) { File.WriteAllBytes(Path.Combine(persistentDataPath, filename), new byte[0]); }
    }

    public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }
    public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }
    public static class Handheld
    {
        /// <summary>No video device: the movie is logged.</summary>
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            Debug.Log("PlayFullScreenMovie " + path);
            return true;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 and settable, where Unity reports the real screen size read-only.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>Touches and mouse the host sets through Engine; phases advance once per frame.</summary>
    public static class Input
    {
        static readonly List<Touch> s_touches = new List<Touch>();
        static readonly Dictionary<int, Vector2?> s_pending = new Dictionary<int, Vector2?>();
        static bool s_mouse, s_mouseWas, s_mousePending;
        public static Vector3 mousePosition { get; private set; }

        internal static void ResetInput() { s_touches.Clear(); s_pending.Clear(); s_mouse = s_mouseWas = s_mousePending = false; mousePosition = Vector3.zero; }
        internal static void HostPress(int id, Vector2 pos) { s_pending[id] = pos; }
        internal static void HostRelease(int id) { s_pending[id] = null; }
        internal static void HostMouse(Vector2 pos, bool down) { mousePosition = pos; s_mousePending = down; }

        internal static void BeginFrame()
        {
            s_touches.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
            for (int i = 0; i < s_touches.Count; i++) { Touch t = s_touches[i]; t.phase = TouchPhase.Stationary; s_touches[i] = t; }
            foreach (var p in s_pending)
            {
                int i = s_touches.FindIndex(t => t.fingerId == p.Key);
                if (p.Value.HasValue)
                {
                    // A press on a finger already down gives Moved even if the position is the
                    // same, while Unity gives Stationary for an unmoved touch.
                    Touch t = new Touch { fingerId = p.Key, position = p.Value.Value, phase = i < 0 ? TouchPhase.Began : TouchPhase.Moved };
                    if (i < 0) s_touches.Add(t); else s_touches[i] = t;
                }
                else if (i >= 0) { Touch t = s_touches[i]; t.phase = TouchPhase.Ended; s_touches[i] = t; }
            }
            s_pending.Clear();
            s_mouseWas = s_mouse;
            s_mouse = s_mousePending;
        }

        public static int touchCount { get { return s_touches.Count; } }
        public static Touch GetTouch(int index) { return s_touches[index]; }
        /// <summary>
        /// Only button 0 is simulated: buttons 1 and 2, which Unity reports, always give false.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && s_mouse; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_mouse && !s_mouseWas; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !s_mouse && s_mouseWas; }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    /// <summary>
    /// The tooltip, range and header arguments are dropped here, where Unity's attributes keep them
    /// in fields for the inspector.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
}
