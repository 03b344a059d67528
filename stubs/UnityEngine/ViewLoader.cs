/*
 * Builds GameObjects from a view: the plain text form of the engine's prefabs and scenes here.
 *
 * One line an object, nested under the line above it by two more spaces of indentation:
 *   Name [flags] [: Component Component(field=value; field=value) ...]
 * Name is a word, or "quoted" when it holds spaces. Flags: - (starts inactive), #Tag,
 * @x,y,z (local position), ^x,y,z (local euler angles), *x,y,z (local scale), layer=Name,
 * size=w,h (the RectTransform's size). Components are class names (the game's or the engine's);
 * the fields are set by name, public or not, or through a property with a setter.
 * Values: numbers, true, false, null, "strings", bare words (enum members; A|B for flags),
 * (x,y[,z[,w]]) for vectors, colours, rects and rotations (euler angles), [a, b, ...] for lists
 * and arrays, {field=value; ...} for a nested serializable object, &path/to/object for an object
 * of the same view (& alone is the root; for a component field, that object's component of the
 * field's type), and <Path/In/Resources> for a resource. Lines starting with // are comments.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class ViewLoader
    {
        class Node
        {
            public string name, tag, layer;
            public bool inactive;
            public float[] pos, rot, scale, size;
            public List<(string type, List<(string field, string value)> fields)> components = new List<(string, List<(string, string)>)>();
            public List<Node> children = new List<Node>();
            public int depth, line;
        }

        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        static readonly CultureInfo inv = CultureInfo.InvariantCulture;

        public static Type FindType(string name)
        {
            if (types.TryGetValue(name, out Type t)) return t;
            var asms = AppDomain.CurrentDomain.GetAssemblies().ToList();
            if (!asms.Any(a => a.GetName().Name == "Game"))
                try { asms.Add(Assembly.Load("Game")); } catch (Exception) { }
            var all = asms.Where(a => !a.IsDynamic).SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } });
            var candidates = all.Where(x => x.FullName == name || x.Name == name).ToList();
            t = candidates.FirstOrDefault(x => x.FullName == name)
                ?? candidates.FirstOrDefault(x => typeof(Object).IsAssignableFrom(x))
                ?? candidates.FirstOrDefault();
            if (t == null) throw new ArgumentException("View: unknown type " + name);
            return types[name] = t;
        }

        /// <summary>Builds the view's top-level objects (not yet live: Engine.MakeLive or Instantiate brings them in).</summary>
        public static List<GameObject> Build(string text, string source)
        {
            var roots = new List<Node>();
            var stack = new List<Node>();
            string[] lines = text.Replace("\r", "").Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                string raw = lines[i];
                string trimmed = raw.Trim();
                if (trimmed.Length == 0 || trimmed.StartsWith("//")) continue;
                int depth = (raw.Length - raw.TrimStart(' ').Length) / 2;
                Node n;
                try { n = ParseLine(trimmed); }
                catch (Exception e) { throw new FormatException($"{source}:{i + 1}: {e.Message}", e); }
                n.depth = depth; n.line = i + 1;
                while (stack.Count > 0 && stack[stack.Count - 1].depth >= depth) stack.RemoveAt(stack.Count - 1);
                if (stack.Count == 0) roots.Add(n); else stack[stack.Count - 1].children.Add(n);
                stack.Add(n);
            }
            var result = new List<GameObject>();
            foreach (Node root in roots)
            {
                var built = new List<(Node, GameObject)>();
                GameObject go = Create(root, null, built);
                foreach ((Node n, GameObject g) in built)
                    foreach (var comp in n.components)
                    {
                        Component c = g.GetComponents(FindType(comp.type)).LastOrDefault();
                        foreach ((string field, string value) in comp.fields)
                        {
                            try { SetMember(c, field, value, go); }
                            catch (Exception e) { throw new FormatException($"{source}:{n.line}: {comp.type}.{field}: {e.Message}", e); }
                        }
                    }
                result.Add(go);
            }
            return result;
        }

        static GameObject Create(Node n, Transform parent, List<(Node, GameObject)> built)
        {
            var go = new GameObject(n.name, true) { tag = n.tag ?? "Untagged" };
            if (n.layer != null) go.layer = LayerMask.NameToLayer(n.layer);
            go.activeSelfFlag = !n.inactive;
            Transform t = go.transform;
            if (n.pos != null) t.localPosition = Vec3(n.pos);
            if (n.rot != null) t.localRotation = Quaternion.Euler(Vec3(n.rot));
            if (n.scale != null) t.localScale = n.scale.Length == 1 ? Vector3.one * n.scale[0] : Vec3(n.scale);
            if (n.size != null && t is RectTransform rt) rt.sizeDelta = new Vector2(n.size[0], n.size[1]);
            if (parent != null) t.LinkParent(parent);
            foreach (var comp in n.components)
            {
                Type type = FindType(comp.type);
                if (!typeof(Transform).IsAssignableFrom(type)) Engine.AddComponent(go, type);
            }
            built.Add((n, go));
            foreach (Node child in n.children) Create(child, t, built);
            return go;
        }

        static Vector3 Vec3(float[] v) => new Vector3(v[0], v.Length > 1 ? v[1] : 0, v.Length > 2 ? v[2] : 0);

        static Node ParseLine(string s)
        {
            var n = new Node();
            int i = 0;
            if (s[0] == '"') { int end = s.IndexOf('"', 1); n.name = s.Substring(1, end - 1); i = end + 1; }
            else { while (i < s.Length && s[i] != ' ' && s[i] != ':') i++; n.name = s.Substring(0, i); }
            int colon = IndexOfTop(s, ':', i);
            string flags = (colon < 0 ? s.Substring(i) : s.Substring(i, colon - i)).Trim();
            foreach (string f in flags.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (f == "-") n.inactive = true;
                else if (f[0] == '#') n.tag = f.Substring(1);
                else if (f[0] == '@') n.pos = Floats(f.Substring(1));
                else if (f[0] == '^') n.rot = Floats(f.Substring(1));
                else if (f[0] == '*') n.scale = Floats(f.Substring(1));
                else if (f.StartsWith("layer=")) n.layer = f.Substring(6);
                else if (f.StartsWith("size=")) n.size = Floats(f.Substring(5));
                else throw new FormatException("unknown flag " + f);
            }
            if (colon < 0) return n;
            string rest = s.Substring(colon + 1);
            int p = 0;
            while (true)
            {
                while (p < rest.Length && rest[p] == ' ') p++;
                if (p >= rest.Length) break;
                int start = p;
                while (p < rest.Length && rest[p] != ' ' && rest[p] != '(') p++;
                string type = rest.Substring(start, p - start);
                var fields = new List<(string, string)>();
                if (p < rest.Length && rest[p] == '(')
                {
                    int close = Matching(rest, p);
                    foreach (string part in SplitTop(rest.Substring(p + 1, close - p - 1), ';'))
                    {
                        int eq = part.IndexOf('=');
                        if (eq < 0) throw new FormatException($"expected field=value in {type}: {part}");
                        fields.Add((part.Substring(0, eq).Trim(), part.Substring(eq + 1).Trim()));
                    }
                    p = close + 1;
                }
                n.components.Add((type, fields));
            }
            return n;
        }

        static float[] Floats(string s) => s.Split(',').Select(x => float.Parse(x, inv)).ToArray();

        static int IndexOfTop(string s, char c, int from)
        {
            bool quoted = false;
            for (int i = from; i < s.Length; i++)
            {
                if (s[i] == '"') quoted = !quoted;
                else if (!quoted && s[i] == c) return i;
            }
            return -1;
        }

        static int Matching(string s, int open)
        {
            int depth = 0;
            bool quoted = false;
            for (int i = open; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && quoted) { i++; continue; }
                if (c == '"') quoted = !quoted;
                if (quoted) continue;
                if (c == '(' || c == '[' || c == '{') depth++;
                else if (c == ')' || c == ']' || c == '}') { if (--depth == 0) return i; }
            }
            throw new FormatException("unbalanced brackets: " + s);
        }

        static List<string> SplitTop(string s, char sep)
        {
            var parts = new List<string>();
            int depth = 0, start = 0;
            bool quoted = false;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && quoted) { i++; continue; }
                if (c == '"') quoted = !quoted;
                if (quoted) continue;
                if (c == '(' || c == '[' || c == '{') depth++;
                else if (c == ')' || c == ']' || c == '}') depth--;
                else if (c == sep && depth == 0) { parts.Add(s.Substring(start, i - start)); start = i + 1; }
            }
            if (s.Substring(start).Trim().Length > 0) parts.Add(s.Substring(start));
            return parts.Select(x => x.Trim()).Where(x => x.Length > 0).ToList();
        }

        static void SetMember(object target, string name, string value, GameObject root)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, all | BindingFlags.DeclaredOnly);
                if (f != null) { f.SetValue(target, Convert(value, f.FieldType, root)); return; }
                PropertyInfo p = t.GetProperty(name, all | BindingFlags.DeclaredOnly);
                if (p != null && p.CanWrite) { p.SetValue(target, Convert(value, p.PropertyType, root)); return; }
            }
            throw new MissingMemberException(target.GetType().Name, name);
        }

        static object Convert(string v, Type type, GameObject root)
        {
            v = v.Trim();
            if (v == "null") return null;
            if (v.StartsWith("\"")) return Unquote(v);
            if (v.StartsWith("&"))
            {
                string path = v.Substring(1);
                // A reference names its object by a path under the view's root (empty for the root
                // itself), where the engine's serialized prefabs and scenes refer to objects by
                // file ID.
                Transform t = path.Length == 0 ? root.transform : root.transform.Find(path);
                if (t == null) throw new ArgumentException("no object " + path);
                if (type == typeof(GameObject) || type == typeof(Object)) return t.gameObject;
                if (typeof(Transform).IsAssignableFrom(type)) return t;
                return t.gameObject.GetComponent(type) ?? throw new ArgumentException($"{path} has no {type.Name}");
            }
            if (v.StartsWith("<")) return Resources.Load(v.Substring(1, v.Length - 2), typeof(Component).IsAssignableFrom(type) ? typeof(GameObject) : type) is Object o
                ? (typeof(Component).IsAssignableFrom(type) && o is GameObject g ? (object)g.GetComponent(type) : o) : null;
            if (v.StartsWith("["))
            {
                List<string> items = SplitTop(v.Substring(1, v.Length - 2), ',');
                Type elem = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                if (type.IsArray)
                {
                    Array arr = Array.CreateInstance(elem, items.Count);
                    for (int i = 0; i < items.Count; i++) arr.SetValue(Convert(items[i], elem, root), i);
                    return arr;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (string item in items) list.Add(Convert(item, elem, root));
                return list;
            }
            if (v.StartsWith("{"))
            {
                object obj = Activator.CreateInstance(type, true);
                foreach (string part in SplitTop(v.Substring(1, v.Length - 2), ';'))
                {
                    int eq = part.IndexOf('=');
                    SetMember(obj, part.Substring(0, eq).Trim(), part.Substring(eq + 1), root);
                }
                return obj;
            }
            if (v.StartsWith("("))
            {
                float[] f = SplitTop(v.Substring(1, v.Length - 2), ',').Select(x => float.Parse(x, inv)).ToArray();
                float At(int i) => i < f.Length ? f[i] : 0;
                if (type == typeof(Vector2)) return new Vector2(At(0), At(1));
                if (type == typeof(Vector3)) return new Vector3(At(0), At(1), At(2));
                if (type == typeof(Vector3Int)) return new Vector3Int((int)At(0), (int)At(1), (int)At(2));
                if (type == typeof(Vector4)) return new Vector4(At(0), At(1), At(2), At(3));
                if (type == typeof(Color)) return new Color(At(0), At(1), At(2), f.Length > 3 ? f[3] : 1);
                if (type == typeof(Rect)) return new Rect(At(0), At(1), At(2), At(3));
                // A rotation is read as euler angles in degrees and turned into a quaternion,
                // where the engine's serialized prefabs and scenes store the quaternion's four
                // components.
                if (type == typeof(Quaternion)) return Quaternion.Euler(At(0), At(1), At(2));
                throw new ArgumentException("a tuple can't be a " + type.Name);
            }
            if (type.IsEnum)
            {
                if (int.TryParse(v, out int iv)) return Enum.ToObject(type, iv);
                long bits = 0;
                foreach (string part in v.Split('|')) bits |= System.Convert.ToInt64(Enum.Parse(type, part.Trim()));
                return Enum.ToObject(type, bits);
            }
            if (type == typeof(string)) return v;
            if (type == typeof(bool)) return bool.Parse(v);
            if (type == typeof(object)) return v;
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            return System.Convert.ChangeType(v, target, inv);
        }

        static string Unquote(string v)
        {
            var sb = new StringBuilder();
            for (int i = 1; i < v.Length - 1; i++)
            {
                char c = v[i];
                if (c == '\\' && i + 1 < v.Length - 1)
                {
                    char e = v[++i];
                    sb.Append(e == 'n' ? '\n' : e == 't' ? '\t' : e);
                }
                else sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
