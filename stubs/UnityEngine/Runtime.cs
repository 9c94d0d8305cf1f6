// Stand-in of the Unity engine (not Unity's code): time, input, screen, log, resources and saved prefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }

        internal static void advance(float frameTime)
        {
            deltaTime = frameTime * timeScale;
            time += deltaTime;
        }

        internal static void reset()
        {
            timeScale = 1f;
            deltaTime = 0;
            time = 0;
        }
    }

    public enum KeyCode
    {
        Escape = 27
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_pressed = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();

        /// <summary>
        /// The pointer; the setter is stand-in only: the host moves it.
        /// </summary>
        public static Vector3 mousePosition { get; set; }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_down.Contains(key);
        }

        /// <summary>
        /// Stand-in only: the host presses a key; GetKeyDown is true for the next frame.
        /// </summary>
        public static void PressKey(KeyCode key)
        {
            s_pressed.Add(key);
        }

        internal static void beginFrame()
        {
            s_down.Clear();
            s_down.UnionWith(s_pressed);
            s_pressed.Clear();
        }

        internal static void reset()
        {
            s_pressed.Clear();
            s_down.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine("[log] " + message);
        }
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> s_assets = new Dictionary<string, Object>();

        /// <summary>
        /// Stand-in only: the host registers the prefabs the game loads.
        /// </summary>
        public static void Register(string path, Object asset)
        {
            s_assets[path] = asset;
        }

        /// <summary>
        /// A prefab the host registered; art (materials, sprites, clips) is a blank placeholder
        /// named by its path, the same object for the same path.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            if (s_assets.TryGetValue(path, out Object asset))
            {
                return asset as T;
            }
            if (typeof(T) == typeof(GameObject))
            {
                return null;
            }
            T art = (T)Activator.CreateInstance(typeof(T), true);
            art.name = path;
            s_assets[path] = art;
            return art;
        }
    }

    /// <summary>
    /// Keeps its values in a JSON file, so they last from one run to the next.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_values;
        static string s_filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-standin", "PlayerPrefs.json");

        /// <summary>
        /// Stand-in only: where the values are kept.
        /// </summary>
        public static string FilePath
        {
            get { return s_filePath; }
            set { s_filePath = value; s_values = null; }
        }

        static Dictionary<string, string> values
        {
            get
            {
                if (s_values == null)
                {
                    s_values = File.Exists(s_filePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(s_filePath))
                        : new Dictionary<string, string>();
                }
                return s_values;
            }
        }

        public static string GetString(string key, string defaultValue)
        {
            return values.TryGetValue(key, out string value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(s_filePath)));
            File.WriteAllText(s_filePath, JsonSerializer.Serialize(values));
        }
    }

    /// <summary>
    /// Serialises public fields.
    /// </summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions s_options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), s_options);
        }

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, s_options);
        }
    }
}
