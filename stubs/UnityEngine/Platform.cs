// Stand-in for the Unity engine (input, screen, camera, application, Debug, PlayerPrefs, Resources): written from the game's calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum KeyCode { Escape = 27 }
    public enum TouchPhase { Began, Moved, Ended }
    public enum RuntimePlatform { WindowsPlayer = 2, IPhonePlayer = 8, Android = 11 }
    public enum TextureFormat { RGB24 = 3 }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    // The host sets the state between frames; Down/Up hold for the one frame after the change.
    public static class Input
    {
        static bool held, down, up, nextDown, nextUp;
        static Vector3 pos;
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), nextKeys = new HashSet<KeyCode>();

        public static Vector3 mousePosition => pos;
        /// <summary>
        /// Only the left button (0) is tracked, so buttons 1 and 2 always read false, unlike Unity.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        /// <summary>
        /// No touches are ever reported, so touch input never reaches the game, unlike Unity on
        /// touch devices.
        /// </summary>
        public static Touch[] touches => Array.Empty<Touch>();
        public static int touchCount => 0;
        public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");

        /// <summary>Host: the pointer in pixels and whether the left button is held.</summary>
        public static void SetMouse(Vector3 pixelPos, bool isHeld)
        {
            pos = pixelPos;
            if (isHeld && !held) nextDown = true;
            if (!isHeld && held) nextUp = true;
            held = isHeld;
        }
        /// <summary>Host: GetKeyDown(key) is true during the next frame.</summary>
        public static void PressKey(KeyCode key) => nextKeys.Add(key);

        internal static void BeginFrame()
        {
            down = nextDown; up = nextUp; nextDown = nextUp = false;
            keys.Clear(); keys.UnionWith(nextKeys); nextKeys.Clear();
        }
        internal static void Reset() { held = down = up = nextDown = nextUp = false; pos = Vector3.zero; keys.Clear(); nextKeys.Clear(); }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 720 by 1280 pixels; Unity reports the real screen or window size.
        /// </summary>
        public static int width => 720;
        public static int height => 1280;
    }

    // Orthographic: the screen (0..width, 0..height pixels) spans 2*size*aspect by 2*size world units around the camera.
    public class Camera : Behaviour
    {
        static Camera cached;
        public float orthographicSize = 5;
        public float aspect = (float)Screen.width / Screen.height;

        public static Camera main
        {
            get
            {
                if (cached != null && cached.isActiveAndEnabled) return cached;
                Camera first = null;
                foreach (var c in Object.FindObjectsOfType<Camera>())
                {
                    if (!c.enabled) continue;
                    if (c.CompareTag("MainCamera")) return cached = c;
                    first ??= c;
                }
                // Falls back to the first enabled camera of any tag, whereas Unity's Camera.main
                // gives null when no enabled camera is tagged MainCamera.
                return cached = first;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            // The camera's rotation is ignored here; Unity applies it.
            var c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect, c.y + (p.y / Screen.height - 0.5f) * 2 * orthographicSize, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var c = transform.position;
            return new Vector3(((w.x - c.x) / (2 * orthographicSize * aspect) + 0.5f) * Screen.width, ((w.y - c.y) / (2 * orthographicSize) + 0.5f) * Screen.height, w.z - c.z);
        }
    }

    public static class Application
    {
        /// <summary>
        /// Fixed values: the platform always reads WindowsPlayer and dataPath is the current
        /// directory, unlike Unity's running platform and data folder.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.WindowsPlayer;
        public static string identifier => "com.example.game";
        public static string dataPath => Directory.GetCurrentDirectory();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(message);
        public static void LogWarning(object message) => Console.Out.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Out.WriteLine("Error: " + message);
    }

    // Kept in a file of "key<TAB>type<TAB>value" lines, loaded lazily and written on each change.
    public static class PlayerPrefs
    {
        static string path;
        static Dictionary<string, (string type, string value)> data;

        /// <summary>The prefs file; default "player.prefs" in the current directory.</summary>
        public static string FilePath { get => path ?? Path.Combine(Directory.GetCurrentDirectory(), "player.prefs"); set { path = value; data = null; } }

        static Dictionary<string, (string type, string value)> D
        {
            get
            {
                if (data != null) return data;
                data = new Dictionary<string, (string, string)>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        var p = line.Split('\t');
                        if (p.Length == 3) data[Unescape(p[0])] = (p[1], Unescape(p[2]));
                    }
                return data;
            }
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unescape(string s)
        {
            var b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
                char c = s[++i];
                b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return b.ToString();
        }

        static void Set(string key, string type, string value)
        {
            if (D.TryGetValue(key, out var old) && old.type == type && old.value == value) return;
            data[key] = (type, value);
            Save();
        }
        static string Get(string key, string type) => D.TryGetValue(key, out var v) && v.type == type ? v.value : null;

        public static void SetInt(string key, int value) => Set(key, "int", value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, "string", value ?? "");
        public static int GetInt(string key, int defaultValue = 0) { var s = Get(key, "int"); return s != null ? int.Parse(s, CultureInfo.InvariantCulture) : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0) { var s = Get(key, "float"); return s != null ? float.Parse(s, CultureInfo.InvariantCulture) : defaultValue; }
        public static string GetString(string key, string defaultValue = "") => Get(key, "string") ?? defaultValue;
        public static bool HasKey(string key) => D.ContainsKey(key);
        public static void DeleteKey(string key) { if (D.Remove(key)) Save(); }
        public static void DeleteAll() { D.Clear(); Save(); }
        /// <summary>All entries as (key, type, value), for the host's listing.</summary>
        public static List<(string key, string type, string value)> Entries()
        {
            var l = new List<(string, string, string)>();
            foreach (var kv in D) l.Add((kv.Key, kv.Value.type, kv.Value.value));
            return l;
        }
        public static void Save()
        {
            var b = new StringBuilder();
            foreach (var kv in D) b.Append(Escape(kv.Key)).Append('\t').Append(kv.Value.type).Append('\t').Append(Escape(kv.Value.value)).Append('\n');
            File.WriteAllText(FilePath, b.ToString());
        }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        // Text assets only: <library dir>/Resources/<path>.txt.
        public static T Load<T>(string path) where T : Object
        {
            var f = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            if (!typeof(T).IsAssignableFrom(typeof(TextAsset)) || !File.Exists(f)) return null;
            return new TextAsset(File.ReadAllText(f)) { name = Path.GetFileName(path) } as T;
        }
    }
}
