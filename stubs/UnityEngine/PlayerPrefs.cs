// Stand-in for the Unity engine (UnityEngine): PlayerPrefs, kept in the JSON file
// <Application.persistentDataPath>/PlayerPrefs.json and written on every change.
// Not the engine's code; written from what the game calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static readonly object gate = new object();
        private static Dictionary<string, object> values;   // int or string
        private static string loadedFrom;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        // (Re)reads the file when first used or when persistentDataPath has changed.
        private static Dictionary<string, object> Values
        {
            get
            {
                var path = FilePath;
                if (values == null || loadedFrom != path) Load(path);
                return values;
            }
        }

        internal static void Reload() { lock (gate) values = null; }

        private static void Load(string path)
        {
            values = new Dictionary<string, object>();
            loadedFrom = path;
            try
            {
                if (!File.Exists(path)) return;
                using (var doc = JsonDocument.Parse(File.ReadAllText(path)))
                    foreach (var p in doc.RootElement.EnumerateObject())
                    {
                        int i;
                        // Only strings and numbers that fit an int are kept; any other value in
                        // the file, such as a fractional number, is dropped on load. Unity also
                        // has SetFloat and GetFloat, which this stub lacks.
                        if (p.Value.ValueKind == JsonValueKind.Number && p.Value.TryGetInt32(out i)) values[p.Name] = i;
                        else if (p.Value.ValueKind == JsonValueKind.String) values[p.Name] = p.Value.GetString();
                    }
            }
            catch (Exception e) { Debug.LogWarning("PlayerPrefs: cannot read " + path + ": " + e.Message); }
        }

        private static void Write()
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(loadedFrom));
                var tmp = loadedFrom + ".tmp";
                File.WriteAllText(tmp, JsonSerializer.Serialize(values, new JsonSerializerOptions { WriteIndented = true }));
                File.Move(tmp, loadedFrom, true);
            }
            catch (Exception e) { Debug.LogWarning("PlayerPrefs: cannot write " + loadedFrom + ": " + e.Message); }
        }

        private static void Set(string key, object value)
        {
            lock (gate) { Values[key] = value; Write(); }
        }

        private static T Get<T>(string key, T defaultValue)
        {
            lock (gate)
            {
                object v;
                return Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
            }
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? string.Empty); }
        public static int GetInt(string key) { return Get(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static string GetString(string key) { return Get(key, string.Empty); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static bool HasKey(string key) { lock (gate) return Values.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            lock (gate) { if (Values.Remove(key)) Write(); }
        }

        public static void DeleteAll()
        {
            lock (gate) { Values.Clear(); Write(); }
        }
    }
}
