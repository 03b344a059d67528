/*
 * Stand-in for the engine's Resources: loads what the code asks for by path from the Resources
 * folder copied beside the program. A .prefab file is a view (see ViewLoader) built into a
 * GameObject that is never awakened or updated itself, only instantiated; .json, .csv and .txt files
 * are TextAssets; an .asset file is a ScriptableObject filled from its JSON ("$type" names its
 * class); a .controller file is an animator controller. A missing path gives null. Loaded objects are
 * cached, and LoadAll keeps a stable order (by path).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly string[] extensions = { ".prefab", ".json", ".csv", ".txt", ".bytes", ".asset", ".controller" };
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type)
        {
            string file = extensions.Select(e => Path.Combine(Root, path + e)).FirstOrDefault(File.Exists);
            return file == null ? null : As(LoadFile(file), type);
        }

        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        public static Object[] LoadAll(string path, Type type)
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new Object[0];
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories)
                .Where(f => extensions.Contains(Path.GetExtension(f)))
                .OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => As(LoadFile(f), type)).Where(o => o != null).ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
        public static void UnloadAsset(Object asset) { }

        static Object As(Object o, Type type)
        {
            if (o == null || type.IsInstanceOfType(o)) return o;
            if (o is GameObject g && typeof(Component).IsAssignableFrom(type)) return g.GetComponent(type);
            return null;
        }

        static Object LoadFile(string file)
        {
            if (cache.TryGetValue(file, out Object cached)) return cached;
            string name = Path.GetFileNameWithoutExtension(file);
            string text = File.ReadAllText(file);
            Object o;
            switch (Path.GetExtension(file))
            {
                case ".prefab":
                    o = ViewLoader.Build(text, file).Single();
                    break;
                case ".asset":
                    JObject json = JObject.Parse(text);
                    Type t = ViewLoader.FindType((string)json["$type"]);
                    json.Remove("$type");
                    var so = ScriptableObject.CreateInstance(t);
                    JsonUtility.FromJsonOverwrite(json.ToString(), so);
                    o = so;
                    break;
                case ".controller":
                    o = new RuntimeAnimatorController(text);
                    break;
                default:
                    o = new TextAsset(text);
                    break;
            }
            o.name = name;
            cache[file] = o;
            return o;
        }
    }
}
