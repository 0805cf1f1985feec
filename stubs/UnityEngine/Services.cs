// Stand-in for Unity's runtime services that src/ calls: Time (a simulated clock, 1/60 s a frame),
// Input (fed by the start program), Debug, Application, Screen, SystemInfo, PlayerPrefs (a file in
// GAME_DATA_DIR), JsonUtility (public and [SerializeField] fields) and Resources (text assets from
// Resources/, prefabs that the start program registers, blank placeholders for art).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public const float FrameLength = 1f / 60f;
        internal static double timeExact;
        /// <summary>
        /// A fixed 1/60 s scaled by timeScale in this stub, unlike Unity, which measures real frame
        /// time.
        /// </summary>
        public static float deltaTime { get { return FrameLength * timeScale; } }
        public static float timeScale = 1f;
        public static int frameCount { get; private set; }
        internal static void Advance() { frameCount++; timeExact += deltaTime; }
        internal static void Reset() { timeExact = 0; frameCount = 0; timeScale = 1f; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }
    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        static List<Touch> touchList = new List<Touch>();
        static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        /// <summary>Not part of Unity's API: the start program puts a new touch into the next frame.</summary>
        public static void AddTouch(Vector2 position)
        {
            // In this stub, each touch lasts one frame in the Began phase, and its fingerId is its
            // index; Unity tracks a finger through Moved and Ended across frames.
            touchList.Add(new Touch { fingerId = touchList.Count, position = position, phase = TouchPhase.Began });
        }
        /// <summary>Not part of Unity's API: the start program presses a key for the next frame.</summary>
        public static void AddKeyDown(KeyCode key) { keysDown.Add(key); }
        internal static void EndFrame() { touchList.Clear(); keysDown.Clear(); }

        public static int touchCount { get { return touchList.Count; } }
        public static Touch[] touches { get { return touchList.ToArray(); } }
        public static Touch GetTouch(int index) { return touchList[index]; }
        /// <summary>
        /// In this stub, only button 0 is ever down, and only through touches added for this frame.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && touchList.Any(t => t.phase == TouchPhase.Began); }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public enum RuntimePlatform { WindowsEditor, LinuxPlayer, OSXPlayer, IPhonePlayer, Android }

    public static class Application
    {
        /// <summary>What OpenURL was asked to open, and whether Quit was called: there is no browser or OS to hand them to.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();
        public static bool QuitRequested;
        public static int targetFrameRate = 60;
        /// <summary>
        /// Always Android in this stub, whatever the machine; Unity reports the real platform.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        /// <summary>
        /// This path comes from GAME_DATA_DIR, or from a folder in the user's home when that is
        /// unset, and the folder is created on each read.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".tank-clicker");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        /// <summary>
        /// Only records the URL in this stub; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { OpenedUrls.Add(url); Debug.Log("OpenURL " + url); }
        /// <summary>
        /// Only sets a flag in this stub, whereas Unity ends the player.
        /// </summary>
        public static void Quit() { QuitRequested = true; Debug.Log("Application.Quit"); }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; }

    public static class Screen
    {
        public static int width = 720, height = 1280;
        public static int sleepTimeout;
        /// <summary>
        /// In this stub, the fullscreen flag is ignored and only the stored width and height
        /// change.
        /// </summary>
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }

    public static class SystemInfo
    {
        /// <summary>One id per data folder, kept there, as a device keeps its own.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "device_id");
                if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(file).Trim();
            }
        }
    }

    public static class PlayerPrefs
    {
        static string File_ { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        static Dictionary<string, string> Load()
        {
            return File.Exists(File_) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(File_)) : new Dictionary<string, string>();
        }
        /// <summary>
        /// In this stub, each set reads and rewrites the whole file at once, whereas Unity buffers
        /// changes until a save or quit.
        /// </summary>
        static void Set(string key, string value)
        {
            Dictionary<string, string> all = Load();
            all[key] = value;
            File.WriteAllText(File_, JsonSerializer.Serialize(all));
        }
        static string Get(string key) { string v; return Load().TryGetValue(key, out v) ? v : null; }

        public static void SetInt(string key, int value) { Set(key, value.ToString()); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { string v = Get(key); return v == null ? defaultValue : int.Parse(v); }
        public static void SetFloat(string key, float value) { Set(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { string v = Get(key); return v == null ? defaultValue : float.Parse(v, System.Globalization.CultureInfo.InvariantCulture); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static void DeleteAll() { if (File.Exists(File_)) File.Delete(File_); }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (Utf8JsonWriter w = new Utf8JsonWriter(ms)) Write(w, obj);
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }
        /// <summary>Malformed text throws ArgumentException, as Unity's parser does.</summary>
        public static T FromJson<T>(string json)
        {
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json)) return (T)Read(doc.RootElement, typeof(T));
            }
            catch (JsonException ex) { throw new ArgumentException("JSON parse error: " + ex.Message, ex); }
        }

        static IEnumerable<FieldInfo> Fields(Type t)
        {
            return EngineLoop.AllFields(t).Where(f => !f.IsStatic && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)));
        }

        static void Write(Utf8JsonWriter w, object v)
        {
            if (v == null) { w.WriteNullValue(); return; }
            Type t = v.GetType();
            if (v is string s) w.WriteStringValue(s);
            else if (v is bool b) w.WriteBooleanValue(b);
            else if (t.IsEnum) w.WriteNumberValue(Convert.ToInt64(v));
            else if (v is float f) w.WriteNumberValue(f);
            else if (v is double d) w.WriteNumberValue(d);
            else if (t.IsPrimitive) w.WriteNumberValue(Convert.ToInt64(v));
            else if (v is IList list)
            {
                w.WriteStartArray();
                foreach (object item in list) Write(w, item);
                w.WriteEndArray();
            }
            else
            {
                w.WriteStartObject();
                foreach (FieldInfo field in Fields(t)) { w.WritePropertyName(field.Name); Write(w, field.GetValue(v)); }
                w.WriteEndObject();
            }
        }

        static object Read(JsonElement e, Type t)
        {
            if (t == typeof(string)) return e.ValueKind == JsonValueKind.Null ? "" : e.GetString();
            if (t == typeof(bool)) return e.GetBoolean();
            if (t.IsEnum) return Enum.ToObject(t, e.GetInt64());
            if (t == typeof(float)) return e.GetSingle();
            if (t == typeof(double)) return e.GetDouble();
            if (t.IsPrimitive) return Convert.ChangeType(e.GetInt64(), t);
            if (t.IsArray)
            {
                Array a = Array.CreateInstance(t.GetElementType(), e.GetArrayLength());
                int i = 0;
                foreach (JsonElement item in e.EnumerateArray()) a.SetValue(Read(item, t.GetElementType()), i++);
                return a;
            }
            if (typeof(IList).IsAssignableFrom(t))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (JsonElement item in e.EnumerateArray()) list.Add(Read(item, t.GetGenericArguments()[0]));
                return list;
            }
            object obj = Activator.CreateInstance(t, true);
            foreach (FieldInfo field in Fields(t))
            {
                JsonElement value;
                if (e.TryGetProperty(field.Name, out value) && value.ValueKind != JsonValueKind.Null) field.SetValue(obj, Read(value, field.FieldType));
            }
            return obj;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }
    public class Sprite : Object
    {
        /// <summary>
        /// In this stub, every sprite has a unit box at the origin, whatever its art.
        /// </summary>
        public Bounds bounds { get { return new Bounds(Vector3.zero, Vector3.one); } }
    }
    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
    }
    public class Material : Object
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public void SetColor(string property, Color value) { colors[property] = value; }
        public Color GetColor(string property) { Color c; return colors.TryGetValue(property, out c) ? c : Color.white; }
    }
    public class AudioClip : Object { }

    public static class Resources
    {
        static Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        /// <summary>Not part of Unity's API: the start program registers its prefabs under the paths the code loads.</summary>
        public static void Register(string path, Object asset) { loaded[path] = asset; }

        /// <summary>Where the data tables are: Resources/ beside the game's assembly (copied there by the build).</summary>
        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type type)
        {
            Object found;
            string key = type.Name + ":" + path;
            if (loaded.TryGetValue(path, out found))
            {
                if (type.IsInstanceOfType(found)) return found;
                if (found is GameObject prefab && typeof(Component).IsAssignableFrom(type)) return prefab.GetComponent(type);
            }
            if (loaded.TryGetValue(key, out found)) return found;
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                string file = Path.Combine(Root, path + ".csv");
                if (!File.Exists(file)) file = Path.Combine(Root, path + ".txt");
                if (File.Exists(file)) found = new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
                else if (type == typeof(TextAsset)) return null;
            }
            if (found == null)
            {
                // Art and sound are not shipped: each path gives a blank placeholder named after it.
                if (type == typeof(Sprite) || type == typeof(Object)) found = new Sprite();
                else if (type == typeof(Material)) found = new Material();
                else if (type == typeof(AudioClip)) found = new AudioClip();
                else return null;
                found.name = path;
            }
            loaded[key] = found;
            return found;
        }
    }
}
