// Stand-in for the Unity engine's services (UnityEngine), which cannot be had here: saved settings
// in a plain text file, scene loading from the blank assets, Resources, key input, and the device's
// log, browser, audio and notifications, each of which prints one line and does no more.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }

    /// <summary>Kept in PlayerPrefs.txt in the working directory, one key=value a line.</summary>
    public static class PlayerPrefs
    {
        const string file = "PlayerPrefs.txt";
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    foreach (string line in File.Exists(file) ? File.ReadAllLines(file) : new string[0])
                    {
                        string[] pair = line.Split(new[] { '=' }, 2);
                        values[pair[0]] = pair[1];
                    }
                }
                return values;
            }
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in Values)
            {
                lines.Add(pair.Key + "=" + pair.Value);
            }
            File.WriteAllLines(file, lines);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return int.Parse(GetString(key, defaultValue.ToString()));
        }

        public static void SetInt(string key, int value)
        {
            SetString(key, value.ToString());
        }

        public static void DeleteAll()
        {
            Values.Clear();
            File.Delete(file);
        }
    }

    public static class Application
    {
        public static string loadedLevelName { get; private set; }

        /// <summary>
        /// Destroys the root objects not kept by DontDestroyOnLoad and builds the blank scene of that
        /// name; a scene with no asset here is empty.
        /// </summary>
        public static void LoadLevel(string name)
        {
            foreach (Transform root in Transform.roots.ToArray())
            {
                if (!root.gameObject.kept)
                {
                    Object.Destroy(root.gameObject);
                }
            }
            loadedLevelName = name;
            Func<GameObject> build;
            if (BlankAssets.scenes.TryGetValue(name, out build))
            {
                build();
            }
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class AudioClip : Object
    {
    }

    public static class Resources
    {
        /// <summary>
        /// A text file shipped under Resources/ (path.json), a blank prefab, a blank clip for a sound
        /// (the art is missing), else null.
        /// </summary>
        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            Func<GameObject> build;
            if (File.Exists(file))
            {
                return new TextAsset { name = path, text = File.ReadAllText(file) };
            }
            if (BlankAssets.prefabs.TryGetValue(path, out build))
            {
                return BlankAssets.Prefab(build);
            }
            if (path.StartsWith("Sounds/"))
            {
                return new AudioClip { name = Path.GetFileName(path) };
            }
            return null;
        }
    }

    public enum KeyCode
    {
        None,
        Escape
    }

    public static class Input
    {
        static KeyCode pressed;
        static KeyCode down;

        /// <summary>The host presses a key: GetKeyDown tells it during the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            pressed = key;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down == key;
        }

        internal static void NextFrame()
        {
            down = pressed;
            pressed = KeyCode.None;
        }
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public bool loop;

        public void Play()
        {
            Console.WriteLine("Sound: " + clip.name + (loop ? " (loop)" : ""));
        }
    }

    public static class NotificationServices
    {
        public static void CancelAllLocalNotifications()
        {
            Console.WriteLine("Notifications: cancelled");
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, options);
        }

        public static string ToJson(object obj)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), options);
        }
    }
}
