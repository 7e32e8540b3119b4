// Stand-in for the Unity engine (UnityEngine): Resources.Load from a folder of files, TextAsset,
// ScriptableObject (filled from a JSON file of its serialized fields), a prefab from a blank placeholder
// file, JsonUtility.FromJsonOverwrite. Not the engine's code; written from what the game calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] data;

        internal TextAsset(string name, byte[] data) { objectName = name; this.data = data; }

        public byte[] bytes { get { return data; } }

        public string text { get { return Decode(data); } }

        // The bytes as UTF-8 text, without a leading byte order mark (TextAsset.text and WWW.text).
        internal static string Decode(byte[] data)
        {
            int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
            return Encoding.UTF8.GetString(data, skip, data.Length - skip);
        }

        public override string ToString() { return text; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = Create(type);
            Loaded(so);
            return so;
        }

        internal static ScriptableObject Create(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.objectName = string.Empty;
            return so;
        }

        // Messages sent when the engine creates or loads the asset.
        internal static void Loaded(ScriptableObject so)
        {
            Lifecycle.Send(so, "Awake");
            Lifecycle.Send(so, "OnEnable");
        }
    }

    /// <summary>
    /// Loads from the folder Root: a TextAsset from a file of the asked name with any extension, a
    /// ScriptableObject subclass from such a file holding JSON of its serialized fields, or a prefab
    /// (asked as a GameObject or Transform) from such a file, a blank placeholder for art: an empty
    /// object. Nothing else (audio, ...) exists: null. Loaded assets are cached, as the engine keeps them.
    /// </summary>
    public static class Resources
    {
        private static string root;
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        /// <summary>
        /// The folder loaded from. Default: the first "src/Resources" found walking up from the
        /// application's base directory, then from the current directory (null if none). Settable.
        /// </summary>
        public static string Root
        {
            get
            {
                if (root == null) root = FindRoot(AppContext.BaseDirectory) ?? FindRoot(Directory.GetCurrentDirectory());
                return root;
            }
            set { root = value; lock (cache) cache.Clear(); }
        }

        private static string FindRoot(string start)
        {
            for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
            {
                var candidate = Path.Combine(dir.FullName, "src", "Resources");
                if (Directory.Exists(candidate)) return candidate;
            }
            return null;
        }

        internal static void ClearCache() { lock (cache) cache.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            var type = systemTypeInstance ?? typeof(Object);
            bool asset = typeof(ScriptableObject).IsAssignableFrom(type) && type != typeof(ScriptableObject) && !type.IsAbstract;
            bool prefab = type == typeof(GameObject) || type == typeof(Transform);
            if (!asset && !prefab && !type.IsAssignableFrom(typeof(TextAsset))) return null;
            string key = (asset ? type.FullName : prefab ? "prefab" : "text") + "|" + path;
            lock (cache)
            {
                Object cached;
                if (cache.TryGetValue(key, out cached) && !Object.IsNull(cached)) return cached;
            }
            var file = FindFile(path, asset);
            if (file == null) return null;
            Object result;
            try
            {
                if (asset)
                {
                    var so = ScriptableObject.Create(type);
                    so.objectName = Path.GetFileName(path);
                    using (var doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
                        Serialized.Fill(so, doc.RootElement);
                    ScriptableObject.Loaded(so);
                    result = so;
                }
                else if (prefab) result = Prefab(Path.GetFileName(path), type);
                else result = new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file));
            }
            catch (Exception e)
            {
                Debug.LogError("Resources.Load(" + path + "): " + e.Message);
                return null;
            }
            lock (cache) cache[key] = result;
            return result;
        }

        // An empty object outside the scene, as the engine keeps its assets: no Find sees it, no scene
        // load or Reset destroys it; Instantiate copies it into the scene.
        private static Object Prefab(string name, Type type)
        {
            var go = new GameObject(name);
            Engine.Forget(go);
            return type == typeof(GameObject) ? (Object)go : go.transform;
        }

        // A file in Root/<dir of path> whose name without its last extension is the last part of path.
        private static string FindFile(string path, bool preferJson)
        {
            if (Root == null || string.IsNullOrEmpty(path)) return null;
            path = path.Replace('\\', '/').Trim('/');
            int slash = path.LastIndexOf('/');
            string dir = Path.Combine(Root, slash < 0 ? string.Empty : path.Substring(0, slash));
            string name = slash < 0 ? path : path.Substring(slash + 1);
            if (!Directory.Exists(dir)) return null;
            var matches = Directory.GetFiles(dir)
                .Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase) && !f.EndsWith(".meta"))
                .OrderBy(f => Path.GetFileNameWithoutExtension(f) == name ? 0 : 1)
                .ThenBy(f => preferJson && f.EndsWith(".json") ? 0 : 1).ThenBy(f => f, StringComparer.Ordinal)
                .ToList();
            return matches.Count > 0 ? matches[0] : null;
        }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    /// <summary>Writes the serialized fields named in a JSON text into an existing object.</summary>
    public static class JsonUtility
    {
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using (var doc = JsonDocument.Parse(json)) Serialized.Fill(objectToOverwrite, doc.RootElement);
        }
    }

    /// <summary>Fills serialized fields (public, or [SerializeField]) from JSON, by field name, then
    /// calls OnAfterDeserialize on a receiver.</summary>
    internal static class Serialized
    {
        internal static void Fill(object target, JsonElement json)
        {
            if (json.ValueKind != JsonValueKind.Object) return;
            for (var t = target.GetType(); t != null && t != typeof(ScriptableObject) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) continue;
                    JsonElement value;
                    if (!json.TryGetProperty(f.Name, out value)) continue;
                    object converted;
                    if (Convert(value, f.FieldType, out converted)) f.SetValue(target, converted);
                }
            }
            var receiver = target as ISerializationCallbackReceiver;
            if (receiver != null) receiver.OnAfterDeserialize();
        }

        private static bool Convert(JsonElement v, Type type, out object result)
        {
            result = null;
            try
            {
                if (v.ValueKind == JsonValueKind.Null) return !type.IsValueType;
                if (type == typeof(string)) { result = v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText(); return true; }
                if (type == typeof(bool)) { result = v.ValueKind == JsonValueKind.True || (v.ValueKind == JsonValueKind.Number && v.GetDouble() != 0); return true; }
                if (type.IsEnum)
                {
                    result = v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString(), true) : Enum.ToObject(type, v.GetInt64());
                    return true;
                }
                if (type.IsPrimitive || type == typeof(decimal))
                {
                    double d = v.ValueKind == JsonValueKind.String ? double.Parse(v.GetString(), System.Globalization.CultureInfo.InvariantCulture) : v.GetDouble();
                    result = System.Convert.ChangeType(d, type, System.Globalization.CultureInfo.InvariantCulture);
                    return true;
                }
                if (type.IsArray && v.ValueKind == JsonValueKind.Array)
                {
                    var elem = type.GetElementType();
                    var items = v.EnumerateArray().ToList();
                    var array = Array.CreateInstance(elem, items.Count);
                    for (int i = 0; i < items.Count; i++) { object o; if (Convert(items[i], elem, out o)) array.SetValue(o, i); }
                    result = array;
                    return true;
                }
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && v.ValueKind == JsonValueKind.Array)
                {
                    var elem = type.GetGenericArguments()[0];
                    var list = (IList)Activator.CreateInstance(type);
                    foreach (var item in v.EnumerateArray()) { object o; list.Add(Convert(item, elem, out o) ? o : (elem.IsValueType ? Activator.CreateInstance(elem) : null)); }
                    result = list;
                    return true;
                }
                if (v.ValueKind == JsonValueKind.Object && !typeof(Object).IsAssignableFrom(type) && (type.IsValueType || type.GetConstructor(Type.EmptyTypes) != null))
                {
                    var o = Activator.CreateInstance(type);
                    Fill(o, v);
                    result = o;
                    return true;
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("Resources: cannot read " + v.GetRawText() + " as " + type.Name + ": " + e.Message);
            }
            return false;
        }
    }
}
