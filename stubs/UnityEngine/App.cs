// Stand-in for the Unity engine (not the engine itself): application, simulated time, input,
// debug log, PlayerPrefs (kept in a plain text file) and the Resources registry.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform { Android = 11 }

    public static class Application
    {
        internal static int frameRate = -1;
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static int targetFrameRate { get => frameRate; set => frameRate = value; }

        /// <summary>Sends OnApplicationQuit to every script of the active scene, then asks the host to stop.</summary>
        public static void Quit()
        {
            if (Engine.quit) return;
            foreach (var c in Engine.components.ToArray())
                if (c is MonoBehaviour mb && mb.Alive && mb.go.InScene && mb.go.ActiveInHierarchy) Engine.Call(mb, "OnApplicationQuit");
            Engine.quit = true;
        }

        public static void OpenURL(string url) => Console.Out.WriteLine("[url] " + url);
    }

    public static class Time
    {
        /// <summary>1 / Application.targetFrameRate (1/30 while that is unset), fixed for each frame.</summary>
        public static float deltaTime => Engine.dt;
        /// <summary>Simulated seconds since the start.</summary>
        public static float time => (float)Engine.time;
    }

    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        /// <summary>True during the frame after the host released the key.</summary>
        public static bool GetKeyUp(KeyCode key) => Engine.keysUp.Contains(key);
    }

    public static class Debug
    {
        public static bool isDebugBuild;
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    /// <summary>In memory; the host's file (key=value lines, \ escapes) is read when set and written on Save.</summary>
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, string> data = new Dictionary<string, string>();
        internal static string file;

        public static void SetString(string key, string value) => data[key] = value;
        public static string GetString(string key) => data.TryGetValue(key, out var v) ? v : "";
        public static bool HasKey(string key) => data.ContainsKey(key);

        public static void Save()
        {
            if (file is null) return;
            File.WriteAllLines(file, data.Keys.OrderBy(k => k, StringComparer.Ordinal).Select(k => Esc(k) + "=" + Esc(data[k])));
        }

        internal static void Load(string path)
        {
            data.Clear();
            file = path;
            if (path is null || !File.Exists(path)) return;
            foreach (var line in File.ReadAllLines(path))
            {
                var sb = new StringBuilder();
                string key = null;
                for (int i = 0; i < line.Length; i++)
                {
                    char c = line[i];
                    if (c == '\\' && i + 1 < line.Length) { c = line[++i]; sb.Append(c == 'n' ? '\n' : c == 'r' ? '\r' : c); }
                    else if (c == '=' && key is null) { key = sb.ToString(); sb.Clear(); }
                    else sb.Append(c);
                }
                if (!(key is null)) data[key] = sb.ToString();
            }
        }

        static string Esc(string s) => s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r").Replace("=", "\\=");
    }

    /// <summary>Reads the registry the host fills with Host.AddResource.</summary>
    public static class Resources
    {
        internal static readonly List<KeyValuePair<string, Object>> entries = new List<KeyValuePair<string, Object>>();

        public static Object Load(string path)
        {
            foreach (var e in entries) if (e.Key == path) return e.Value;
            return null;
        }

        /// <summary>Entries directly under the folder, of that type, in the order they were added.</summary>
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string folder = path.TrimEnd('/');
            var list = new List<Object>();
            foreach (var e in entries)
            {
                int slash = e.Key.LastIndexOf('/');
                if ((slash < 0 ? "" : e.Key.Substring(0, slash)) == folder && systemTypeInstance.IsInstanceOfType(e.Value)) list.Add(e.Value);
            }
            return list.ToArray();
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
    }
}
