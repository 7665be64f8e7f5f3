// Stand-in for Unity's serialized scenes and prefabs: a plain text format, the plain wiring of
// unset references, and Instantiate's copy of a hierarchy.
//
// Format: one object a line, children indented two spaces deeper than their parent.
//   Name | key=value ... | Component field=value ... | Component ...
// A component's enabled=false starts it disabled.
// Object keys: active=false, tag=NAME, layer=N, pos=x,y[,z]. Field values: text ("quoted" when it
// has spaces, \n for a line break), numbers, enum names, x,y[,z] vectors, [a,b] lists,
// @Root/Child/Path for an object or component in the same text (@./Child below this object),
// $Path for a Resources asset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public static class Prefab
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        /// <summary>Builds the objects a text describes and returns the first root; templates never run.</summary>
        public static GameObject Parse(string text, bool template)
        {
            var roots = new List<GameObject>();
            var stack = new List<GameObject>();
            var links = new List<(Component c, FieldInfo f, string value)>();
            bool was = PlayerLoop.buildingTemplate, wasLoading = PlayerLoop.loading;
            PlayerLoop.buildingTemplate = template;
            PlayerLoop.loading = true;
            try
            {
                foreach (string raw in text.Replace("\r", "").Split('\n'))
                {
                    if (raw.Trim().Length == 0 || raw.TrimStart().StartsWith("#")) continue;
                    int depth = (raw.Length - raw.TrimStart().Length) / 2;
                    string[] parts = raw.Trim().Split(" | ");
                    var go = new GameObject(parts[0]);
                    if (depth == 0) roots.Add(go);
                    else go.transform.SetParent(stack[depth - 1].transform, false);
                    if (stack.Count > depth) stack.RemoveRange(depth, stack.Count - depth);
                    stack.Add(go);
                    foreach (string part in parts.Skip(1))
                    {
                        var tokens = Tokens(part);
                        if (tokens[0].Contains('=')) { foreach (var t in tokens) SetObjectKey(go, t); continue; }
                        Type type = FindType(tokens[0]);
                        Component c = go.AddComponent(type);
                        foreach (var t in tokens.Skip(1))
                        {
                            int eq = t.IndexOf('=');
                            string key = t.Substring(0, eq), value = Unquote(t.Substring(eq + 1));
                            if (key == "enabled" && c is Behaviour b) { b.enabledValue = bool.Parse(value); continue; }
                            FieldInfo f = FindField(type, key);
                            if (f == null) throw new ArgumentException($"{type.Name} has no field {key}");
                            if (value.StartsWith("@") || value.StartsWith("[@")) links.Add((c, f, value));
                            else f.SetValue(c, Convert(value, f.FieldType));
                        }
                    }
                }
                foreach (var (c, f, value) in links) f.SetValue(c, Convert(value, f.FieldType, roots, c.gameObject));
                foreach (var r in roots) Wire(r);
            }
            finally { PlayerLoop.buildingTemplate = was; PlayerLoop.loading = wasLoading; }
            if (!template && !wasLoading) foreach (var r in roots) if (r.activeInHierarchy) PlayerLoop.Activate(r);
            return roots.FirstOrDefault();
        }

        static void SetObjectKey(GameObject go, string token)
        {
            int eq = token.IndexOf('=');
            string key = token.Substring(0, eq), value = Unquote(token.Substring(eq + 1));
            switch (key)
            {
                case "active": go.activeSelfValue = bool.Parse(value); break;
                case "tag": go.tag = value; break;
                case "layer": go.layer = int.Parse(value); break;
                case "pos": go.transform.localPosition = (Vector3)Convert(value, typeof(Vector3)); break;
                default: throw new ArgumentException("unknown object key " + key);
            }
        }

        static List<string> Tokens(string s)
            => Regex.Matches(s, "(?:\"[^\"]*\"|\\[[^\\]]*\\]|[^\\s\"\\[])+").Select(m => m.Value).ToList();

        static string Unquote(string v)
        {
            if (v.Contains('"')) v = v.Replace("\"", "");
            return v.Replace("\\n", "\n");
        }

        public static Type FindType(string name)
        {
            if (types.TryGetValue(name, out var t)) return t;
            t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch { return Type.EmptyTypes; } })
                .FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x));
            return types[name] = t ?? throw new ArgumentException("unknown component " + name);
        }

        static FieldInfo FindField(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                var f = t.GetField(name, Fields);
                if (f != null) return f;
            }
            return null;
        }

        static object Convert(string v, Type type, List<GameObject> roots = null, GameObject self = null)
        {
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type el = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = v.Trim('[', ']').Split(',', StringSplitOptions.RemoveEmptyEntries).Select(x => Convert(x.Trim(), el, roots, self)).ToList();
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(el));
                foreach (var i in items) list.Add(i);
                if (!type.IsArray) return list;
                var arr = Array.CreateInstance(el, list.Count);
                list.CopyTo(arr, 0);
                return arr;
            }
            if (v.StartsWith("@"))
            {
                string[] path = v.Substring(1).Split('/', 2);
                GameObject root = path[0] == "." ? self : roots.First(r => r.name == path[0]);
                GameObject go = path.Length == 1 || path[1] == "" ? root : root.transform.Find(path[1])?.gameObject
                    ?? throw new ArgumentException("no object at " + v);
                return type == typeof(GameObject) ? go : go.GetComponent(type);
            }
            if (v.StartsWith("$"))
            {
                Object asset = Resources.Load(v.Substring(1)) ?? throw new ArgumentException("no resource " + v);
                return type.IsInstanceOfType(asset) ? asset : (asset as GameObject)?.GetComponent(type);
            }
            if (type == typeof(string)) return v;
            if (type.IsEnum) return Enum.Parse(type, v);
            if (type == typeof(int)) return int.Parse(v, CultureInfo.InvariantCulture);
            if (type == typeof(float)) return float.Parse(v, CultureInfo.InvariantCulture);
            if (type == typeof(bool)) return bool.Parse(v);
            if (type == typeof(Vector3) || type == typeof(Vector2))
            {
                float[] n = v.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
                var v3 = new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0);
                return type == typeof(Vector2) ? (object)(Vector2)v3 : v3;
            }
            if (type == typeof(Color))
            {
                float[] n = v.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
                return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1);
            }
            if (typeof(Object).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
            {
                var asset = (Object)Activator.CreateInstance(type, true);
                asset.name = v;
                return asset;
            }
            throw new ArgumentException($"cannot read '{v}' as {type.Name}");
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute))
                        && Serializable(f.FieldType))
                        yield return f;
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Quaternion) || t == typeof(Color)
                || (t.IsDefined(typeof(SerializableAttribute)) && !typeof(Delegate).IsAssignableFrom(t) && t.Namespace != "System");
        }

        /// <summary>
        /// Fills what a scene or prefab left unset the plain way: a reference by an object named
        /// after the field (below the component first, then anywhere in its scene), a game singleton
        /// by its scene instance, and empty lists for unset lists.
        /// </summary>
        public static void Wire(GameObject root)
        {
            // Unity never fills an unset reference by looking up an object named after the field,
            // or by finding the scene instance of a type with a static Instance property; it
            // leaves such references null, so fields that stay empty in Unity may hold objects
            // here.
            foreach (var t in root.transform.Walk().ToList())
                foreach (var c in t.gameObject.components.ToList())
                    foreach (var f in SerializedFields(c.GetType()))
                    {
                        if (f.GetValue(c) != null) continue;
                        Type ft = f.FieldType;
                        if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                        else if (ft.IsGenericType) f.SetValue(c, Activator.CreateInstance(ft));
                        else if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft)) f.SetValue(c, Lookup(c, f.Name, ft, root));
                    }
        }

        static object Lookup(Component c, string name, Type type, GameObject root)
        {
            IEnumerable<Transform> places = c.transform.Walk().Concat(root.transform.Walk());
            if (!root.template) places = places.Concat(PlayerLoop.AllLive().SelectMany(r => r.transform.Walk()));
            foreach (var t in places.Where(t => t.name == name))
            {
                object found = type == typeof(GameObject) ? t.gameObject : t.gameObject.GetComponent(type);
                if (found != null) return found;
            }
            bool singleton = type.GetProperty("Instance", BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy) != null;
            if (singleton && !root.template)
                return PlayerLoop.AllLive().SelectMany(r => r.GetComponentsInChildren<Component>(true)).FirstOrDefault(type.IsInstanceOfType);
            return null;
        }

        /// <summary>Copies a hierarchy: serialized fields are copied, references inside it point into the copy.</summary>
        internal static Object Clone(Object original, Transform parent)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyObject(source, map);
            copy.name = source.name + "(Clone)";
            if (parent != null) copy.transform.SetParentSilently(parent);
            else if (!copy.template) PlayerLoop.AddRoot(copy);
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
                foreach (var f in SerializedFields(pair.Key.GetType()))
                    f.SetValue(pair.Value, Map(f.GetValue(pair.Key), map));
            Wire(copy);
            if (copy.activeInHierarchy) PlayerLoop.Activate(copy);
            return map[original];
        }

        static GameObject CopyObject(GameObject src, Dictionary<Object, Object> map)
        {
            bool was = PlayerLoop.buildingTemplate;
            PlayerLoop.buildingTemplate = true;
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            PlayerLoop.buildingTemplate = was;
            go.activeSelfValue = src.activeSelfValue;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (var c in src.components.Skip(1))
            {
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.gameObjectRef = go;
                go.components.Add(nc);
                map[c] = nc;
            }
            foreach (var child in src.transform.children)
            {
                var cc = CopyObject(child.gameObject, map);
                cc.transform.parentRef = go.transform;
                go.transform.children.Add(cc.transform);
            }
            go.template = PlayerLoop.buildingTemplate;
            return go;
        }

        static object Map(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (v is IList list && !(v is string))
            {
                Type el = v.GetType().IsArray ? v.GetType().GetElementType() : v.GetType().GetGenericArguments()[0];
                var copy = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(el));
                foreach (var i in list) copy.Add(Map(i, map));
                if (!v.GetType().IsArray) return copy;
                var arr = Array.CreateInstance(el, copy.Count);
                copy.CopyTo(arr, 0);
                return arr;
            }
            // Only the public fields of a serializable class are copied, so a private
            // [SerializeField] field keeps the new instance's starting value, whereas Unity's
            // Instantiate copies those fields too.
            if (v != null && v.GetType().IsClass && !(v is string) && v.GetType().IsDefined(typeof(SerializableAttribute)))
            {
                var copy = Activator.CreateInstance(v.GetType(), true);
                foreach (var f in v.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                    f.SetValue(copy, Map(f.GetValue(v), map));
                return copy;
            }
            return v;
        }
    }

}
