// Plain stand-in for the Unity engine, written for this project from the scripts' calls; not the engine.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Application
    {
        static string dataPath;

        /// <summary>A folder set by the host or a test; a temp folder by default.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null) persistentDataPath = Path.Combine(Path.GetTempPath(), "gulgor-data");
                return dataPath;
            }
            set { dataPath = value; Directory.CreateDirectory(value); }
        }

        /// <summary>
        /// Only stored here: frames run at Host.FrameStep whatever this holds, where in Unity it
        /// sets the frame rate the player aims for.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// Only marks Host.QuitRequested, where the Unity player closes the application.
        /// </summary>
        public static void Quit() { Host.Quit(); }
    }

    /// <summary>Kept in a file under persistentDataPath, so a restart sees the values.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        internal static void Reload()
        {
            values = File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                : new Dictionary<string, string>();
        }

        static Dictionary<string, string> Values { get { if (values == null) Reload(); return values; } }

        static void Set(string key, string value)
        {
            Values[key] = value;
            // The engine keeps PlayerPrefs apart from persistent data, so a deleted folder does not stop them.
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }

        static string Get(string key, char kind)
        {
            return Values.TryGetValue(key, out var v) && v[0] == kind ? v.Substring(2) : null;
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void SetInt(string key, int value) { Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, "f:" + value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, "s:" + value); }
        public static int GetInt(string key) { var v = Get(key, 'i'); return v == null ? 0 : int.Parse(v, CultureInfo.InvariantCulture); }
        public static float GetFloat(string key) { var v = Get(key, 'f'); return v == null ? 0f : float.Parse(v, CultureInfo.InvariantCulture); }
        public static string GetString(string key) { return Get(key, 's') ?? ""; }
    }

    public static class Debug
    {
        /// <summary>
        /// Prints only while Host.Verbose is set, where Unity always logs.
        /// </summary>
        public static void Log(object message) { if (Host.Verbose) Console.WriteLine(message); }
        public static void LogError(object message) { if (Host.Verbose) Console.Error.WriteLine(message); }
        /// <summary>
        /// Does nothing here, where Unity draws the line in the editor's Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }

    /// <summary>Loads from the Resources folder beside the build output (copied from src/Resources).</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources");
            // Only text assets load here; any other type gives null, where Unity loads it.
            if (typeof(T) != typeof(TextAsset) || !Directory.Exists(dir)) return null;
            foreach (var file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
            {
                var rel = Path.GetRelativePath(dir, file).Replace('\\', '/');
                var noExt = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
                if (noExt == path) return (T)(Object)new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) };
            }
            return null;
        }
    }
}
