/*
 * Stand-in for the engine's PlayerPrefs: ints, floats and strings by key, kept in one JSON file
 * between runs. The file is the environment variable RUNNER_PREFS, by default
 * ~/.runner/prefs.json; it is written at the end of each frame that changed it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, JValue> values;
        static string loadedFrom;
        static bool dirty;

        public static string FilePath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("RUNNER_PREFS");
                return string.IsNullOrEmpty(p)
                    ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".runner", "prefs.json") : p;
            }
        }

        static Dictionary<string, JValue> Values
        {
            get
            {
                // Changing RUNNER_PREFS between calls makes the next access reload from the new
                // file, and values changed but not yet saved are dropped. The engine's PlayerPrefs
                // has no storage location that can be switched at run time.
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = new Dictionary<string, JValue>();
                    if (File.Exists(loadedFrom))
                        foreach (var kv in JObject.Parse(File.ReadAllText(loadedFrom)))
                            values[kv.Key] = (JValue)kv.Value;
                    if (!Engine.endOfFrameHooks.Contains(Save)) Engine.endOfFrameHooks.Add(Save);
                }
                return values;
            }
        }

        static void Set(string key, JValue v) { Values[key] = v; dirty = true; }
        public static void SetInt(string key, int value) => Set(key, new JValue(value));
        public static void SetFloat(string key, float value) => Set(key, new JValue(value));
        public static void SetString(string key, string value) => Set(key, new JValue(value ?? ""));
        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out JValue v) && v.Type == JTokenType.Integer ? v.Value<int>() : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) =>
            Values.TryGetValue(key, out JValue v) && v.Type == JTokenType.Float ? v.Value<float>() : defaultValue;
        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out JValue v) && v.Type == JTokenType.String ? v.Value<string>() : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { if (Values.Remove(key)) dirty = true; }
        public static void DeleteAll() { Values.Clear(); dirty = true; }

        public static void Save()
        {
            if (!dirty || values == null) return;
            dirty = false;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(loadedFrom)));
            var o = new JObject();
            foreach (var kv in values) o[kv.Key] = kv.Value;
            File.WriteAllText(loadedFrom, o.ToString(Formatting.Indented));
        }
    }
}
