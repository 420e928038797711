// Stand-in for the Unity engine (not rebuilt): Debug, Application, Time, Screen, PlayerPrefs kept in
// a file, Resources giving blank placeholders, assets, and Animator.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>Logs go to standard error; the host or a test may watch the exceptions.</summary>
    public static class Debug
    {
        public static event Action<Exception> onException;
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogException(Exception e)
        {
            Console.Error.WriteLine("Exception: " + e);
            if (onException != null) onException(e);
        }
    }

    public enum RuntimePlatform { WindowsEditor, LinuxPlayer, Android, IPhonePlayer }

    public static class Application
    {
        public static string version = "1.0";
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static int targetFrameRate;
        public static bool runInBackground;
        /// <summary>
        /// Only logs. Unity's Application.Quit closes the player and writes PlayerPrefs to disk on
        /// the way out, but here they reach the file only through Save.
        /// </summary>
        public static void Quit() { Debug.Log("Application.Quit"); }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static int frameCount { get; private set; }
        internal static void Advance(float dt)
        {
            time += dt;
            frameCount++;
        }
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
    }

    /// <summary>Keys and values kept in a JSON file; the host sets the file.</summary>
    public static class PlayerPrefs
    {
        static string file = "playerprefs.json";
        static Dictionary<string, string> values;

        public static string FilePath
        {
            get { return file; }
            set { file = value; values = null; }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(file)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))
                        : new Dictionary<string, string>();
                return values;
            }
        }

        public static string GetString(string key) { return GetString(key, string.Empty); }
        public static string GetString(string key, string defaultValue)
        {
            string v;
            return Values.TryGetValue(key, out v) ? v : defaultValue;
        }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            string v;
            int i;
            return Values.TryGetValue(key, out v) && int.TryParse(v, out i) ? i : defaultValue;
        }
        public static void SetInt(string key, int value) { Values[key] = value.ToString(); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void Save() { File.WriteAllText(file, JsonSerializer.Serialize(Values)); }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        internal byte[] data;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// The bytes are kept but not decoded, so width and height stay as constructed and any
        /// non-empty array counts as success; Unity decodes PNG or JPG data and resizes the texture
        /// to match.
        /// </summary>
        public bool LoadImage(byte[] bytes) { data = bytes; return bytes != null && bytes.Length > 0; }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { name = texture.name };
        }
    }

    public class AudioClip : Object { }

    /// <summary>Blank placeholders named after the path; art and sound are not shipped.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            // Always returns a new blank object named after the path, where Unity returns null for
            // a path with no asset.
            T o = (T)Activator.CreateInstance(typeof(T), true);
            o.name = path;
            return o;
        }
    }

    public struct AnimatorStateInfo
    {
        public float length;
    }

    public class Animator : Behaviour
    {
        public float stateLength = 1f;
        /// <summary>
        /// The layer is ignored and the length is always stateLength; SetInteger below only stores
        /// the value and moves no state, unlike Unity's state machine.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo { length = stateLength }; }
        readonly Dictionary<string, int> integers = new Dictionary<string, int>();
        public void SetInteger(string name, int value) { integers[name] = value; }
    }
}
