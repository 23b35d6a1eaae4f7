// Stand-in for the Unity engine: Time, Input, Application, Debug, PlayerPrefs (kept in a plain
// text file), JsonUtility, Resources, SceneManager and the inspector attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// Always equal to deltaTime, because there is no timeScale here; in Unity, timeScale
        /// scales deltaTime but not this value.
        /// </summary>
        public static float unscaledDeltaTime { get; internal set; }
        /// <summary>
        /// Fixed at 0.02 and read-only here; Unity's fixedDeltaTime has the same default but can be
        /// set.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float time { get { return (float)timeAsDouble; } }
        public static double timeAsDouble { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            deltaTime = dt;
            unscaledDeltaTime = dt;
            timeAsDouble += dt;
            frameCount++;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = 0f;
            timeAsDouble = 0;
            frameCount = 0;
        }
    }

    /// <summary>
    /// Only these four keys exist; Unity's KeyCode holds the full keyboard, mouse and joystick set,
    /// with other numeric values.
    /// </summary>
    public enum KeyCode
    {
        None,
        P,
        S,
        T
    }

    public static class Input
    {
        private static bool held, wasHeld, nextHeld;
        private static Vector2 nextPosition;
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> nextKeys = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }

        public static bool GetMouseButton(int button)
        {
            // Only button 0 is ever held here, so buttons 1 and 2 always read false, unlike Unity.
            return button == 0 && held;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && held && !wasHeld;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && !held && wasHeld;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        internal static void Set(bool buttonHeld, Vector2 position)
        {
            nextHeld = buttonHeld;
            nextPosition = position;
        }

        internal static void Press(KeyCode key)
        {
            nextKeys.Add(key);
        }

        internal static void BeginFrame()
        {
            wasHeld = held;
            held = nextHeld;
            mousePosition = nextPosition;
            keysDown.UnionWith(nextKeys);
            nextKeys.Clear();
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
        }

        internal static void Reset()
        {
            held = wasHeld = nextHeld = false;
            nextPosition = Vector2.zero;
            mousePosition = Vector3.zero;
            keysDown.Clear();
            nextKeys.Clear();
        }
    }

    public static class Application
    {
        public static bool isEditor { get; internal set; }
        /// <summary>
        /// Only stored: nothing here paces frames by it, whereas Unity does.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        /// <summary>
        /// Draws nothing, while Unity draws the line in the editor's Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }
    }

    // Saved as `key=1` for ints and `key="text"` for strings, one key a line, in the file named
    // by the PLAYERPREFS environment variable (else playerprefs.txt in the working folder).
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;

        private static string FilePath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PLAYERPREFS");
                return string.IsNullOrEmpty(path) ? "playerprefs.txt" : path;
            }
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (!File.Exists(FilePath)) return values;
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    int split = line.IndexOf('=');
                    if (split <= 0) continue;
                    string key = line.Substring(0, split).Trim();
                    string text = line.Substring(split + 1).Trim();
                    if (text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"')
                        values[key] = Unescape(text.Substring(1, text.Length - 2));
                    else if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int number))
                        values[key] = number;
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value ?? "";
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteAll()
        {
            Values.Clear();
        }

        public static void Save()
        {
            StringBuilder text = new StringBuilder();
            foreach (KeyValuePair<string, object> pair in Values)
            {
                string value = pair.Value is int i
                    ? i.ToString(CultureInfo.InvariantCulture)
                    : "\"" + ((string)pair.Value).Replace("\\", "\\\\").Replace("\n", "\\n") + "\"";
                text.Append(pair.Key).Append('=').Append(value).Append('\n');
            }
            File.WriteAllText(FilePath, text.ToString());
        }

        internal static void Unload()
        {
            values = null;
        }

        private static string Unescape(string text)
        {
            StringBuilder result = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '\\' && i + 1 < text.Length)
                {
                    i++;
                    result.Append(text[i] == 'n' ? '\n' : text[i]);
                }
                else
                {
                    result.Append(text[i]);
                }
            }
            return result.ToString();
        }
    }

    // Public fields and [SerializeField] private ones of primitive, string and enum types;
    // FromJson builds the object without calling a constructor, as Unity does.
    public static class JsonUtility
    {
        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (FieldInfo field in type.GetFields(flags))
            {
                if (!field.IsDefined(typeof(NonSerializedAttribute), false) && (field.IsPublic || field.IsDefined(typeof(SerializeField), false))) yield return field;
            }
        }

        public static string ToJson(object obj)
        {
            StringBuilder json = new StringBuilder("{");
            foreach (FieldInfo field in Fields(obj.GetType()))
            {
                if (json.Length > 1) json.Append(',');
                object value = field.GetValue(obj);
                json.Append(JsonSerializer.Serialize(field.Name)).Append(':');
                json.Append(value is Enum ? Convert.ToInt64(value).ToString(CultureInfo.InvariantCulture) : JsonSerializer.Serialize(value, field.FieldType));
            }
            return json.Append('}').ToString();
        }

        public static T FromJson<T>(string json)
        {
            object obj = RuntimeHelpers.GetUninitializedObject(typeof(T));
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                foreach (FieldInfo field in Fields(typeof(T)))
                {
                    if (!document.RootElement.TryGetProperty(field.Name, out JsonElement element)) continue;
                    field.SetValue(obj, field.FieldType.IsEnum
                        ? Enum.ToObject(field.FieldType, element.GetInt64())
                        : element.Deserialize(field.FieldType));
                }
            }
            return (T)obj;
        }
    }

    public static class Resources
    {
        /// <summary>
        /// Returns only assets registered through Host.AddResource under exactly this path string,
        /// not what a Resources folder holds as in Unity.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            return Host.LoadAll<T>(path);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        /// <summary>
        /// Always 0 here, whichever scene runs; Unity gives the scene's index in the build
        /// settings.
        /// </summary>
        public int buildIndex { get { return 0; } }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene();
        }

        /// <summary>
        /// The index is ignored: the scene built by the last Host.LoadScene is rebuilt at the end
        /// of the current frame, or before the next one if asked between frames, where Unity loads
        /// the scene with that index.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Host.RequestLoad();
        }
    }
}
