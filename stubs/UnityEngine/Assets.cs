// Stand-in for Unity's assets: ScriptableObject, TextAsset, Resources (files under the output's
// Resources/ folder, plus objects the host registers), PlayerPrefs (a JSON file under
// persistentDataPath) and JsonUtility (Unity's field rules, handed on to Newtonsoft.Json).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        internal static readonly List<ScriptableObject> s_live = new List<ScriptableObject>();

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(string className) =>
            CreateInstance(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(t => t != null));
        public static ScriptableObject CreateInstance(Type type) => Create(type, null);

        internal static ScriptableObject Create(Type type, string json)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Serializer.InitDefaults(so);
            if (json != null) JsonUtility.FromJsonOverwrite(json, so);
            Register(so);
            return so;
        }
        internal static void Register(ScriptableObject so)
        {
            s_live.Add(so);
            Messages.Call(so, "Awake");
            Messages.Call(so, "OnEnable");
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes, string name) { m_bytes = bytes; this.name = name; }
        public string text => Encoding.UTF8.GetString(m_bytes).TrimStart('\uFEFF');
        public byte[] bytes => m_bytes;
        public override string ToString() => text;
    }

    public static class Resources
    {
        static readonly Dictionary<string, List<Object>> s_registered = new Dictionary<string, List<Object>>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        internal static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");
        static string Norm(string p) => p.Replace('\\', '/').Trim('/');

        internal static void Register(string path, Object asset)
        {
            path = Norm(path);
            if (!s_registered.TryGetValue(path, out var l)) s_registered[path] = l = new List<Object>();
            l.Add(asset);
        }
        internal static void Reset() { s_registered.Clear(); s_loaded.Clear(); }

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type type)
        {
            path = Norm(path);
            if (s_registered.TryGetValue(path, out var l))
            {
                var hit = l.FirstOrDefault(o => o != null && type.IsInstanceOfType(o));
                if (hit != null) return hit;
                // A component type loads the component on a prefab registered under the path.
                if (typeof(Component).IsAssignableFrom(type))
                    foreach (var go in l.OfType<GameObject>())
                        if (go != null && go.GetComponent(type) is Component c) return c;
            }
            foreach (var file in FilesFor(path))
            {
                var o = LoadFile(file, path, type);
                if (o != null) return o;
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
        public static Object[] LoadAll(string path, Type type)
        {
            path = Norm(path);
            var res = new List<Object>();
            foreach (var pair in s_registered)
                if (path == "" || pair.Key.Equals(path, StringComparison.OrdinalIgnoreCase) || pair.Key.StartsWith(path + "/", StringComparison.OrdinalIgnoreCase))
                    res.AddRange(pair.Value.Where(o => o != null && type.IsInstanceOfType(o)));
            var dir = Path.Combine(Root, path);
            if (Directory.Exists(dir))
                foreach (var file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
                {
                    var rel = Norm(Path.GetRelativePath(Root, file));
                    var asset = LoadFile(file, rel.Substring(0, rel.Length - Path.GetExtension(rel).Length), type);
                    if (asset != null && !res.Contains(asset)) res.Add(asset);
                }
            return res.ToArray();
        }

        /// <summary>
        /// Always returns null here, whatever the path and type; Unity returns the named built-in
        /// asset.
        /// </summary>
        public static T GetBuiltinResource<T>(string path) where T : Object => null;
        /// <summary>
        /// Does nothing in this stub, so the asset stays in the loaded table; Unity frees the
        /// asset's memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
        /// <summary>
        /// Returns an operation already marked complete and frees nothing; Unity unloads
        /// unreferenced assets asynchronously.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }

        static IEnumerable<string> FilesFor(string path)
        {
            var dir = Path.GetDirectoryName(Path.Combine(Root, path));
            if (!Directory.Exists(dir)) return Enumerable.Empty<string>();
            var name = Path.GetFileName(path);
            return Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f).Equals(name, StringComparison.OrdinalIgnoreCase)).OrderBy(f => f, StringComparer.Ordinal);
        }

        static Object LoadFile(string file, string path, Type type)
        {
            var ext = Path.GetExtension(file).ToLowerInvariant();
            var key = path + ext;
            if (!s_loaded.TryGetValue(key, out var asset))
            {
                var name = Path.GetFileNameWithoutExtension(file);
                // Only .asset files become ScriptableObjects; every other file loads as a
                // TextAsset of its raw bytes, whatever its extension, where Unity would import
                // images, audio and the like as their own asset types.
                if (ext == ".asset")
                {
                    var text = File.ReadAllText(file);
                    var typeName = (string)JObject.Parse(text)["$type"];
                    var t = typeName != null ? FindType(typeName) : type;
                    if (t == null || t.IsAbstract || !typeof(ScriptableObject).IsAssignableFrom(t)) return null;
                    s_loaded[key] = null;
                    asset = ScriptableObject.Create(t, text);
                }
                else asset = new TextAsset(File.ReadAllBytes(file), name);
                asset.name = name;
                s_loaded[key] = asset;
            }
            return asset != null && type.IsInstanceOfType(asset) ? asset : null;
        }

        internal static Type FindType(string name) =>
            AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); } })
                .FirstOrDefault(t => t.FullName == name) ??
            AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); } })
                .FirstOrDefault(t => t.Name == name);
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, JToken> s_prefs;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, JToken> Prefs
        {
            get
            {
                if (s_prefs == null)
                    s_prefs = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, JToken>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, JToken>() : new Dictionary<string, JToken>();
                return s_prefs;
            }
        }
        internal static void Reset() => s_prefs = null;
        /// <summary>
        /// Writes the whole file on every set, where Unity keeps changes in memory until Save or
        /// application quit.
        /// </summary>
        static void Set(string key, JToken v) { Prefs[key] = v; Save(); }
        public static void SetInt(string key, int value) => Set(key, new JValue(value));
        public static void SetFloat(string key, float value) => Set(key, new JValue((double)value));
        public static void SetString(string key, string value) => Set(key, new JValue(value));
        public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out var v) && v.Type == JTokenType.Integer ? (int)v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Prefs.TryGetValue(key, out var v) && v.Type == JTokenType.Float ? (float)v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out var v) && v.Type == JTokenType.String ? (string)v : defaultValue;
        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static void DeleteKey(string key) { if (Prefs.Remove(key)) Save(); }
        public static void DeleteAll() { Prefs.Clear(); Save(); }
        public static void Save() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(Prefs, Formatting.Indented));
    }

    public static class JsonUtility
    {
        class UnityRules : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType) =>
                Serializer.Fields(objectType).Cast<MemberInfo>().ToList();
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                if (typeof(Object).IsAssignableFrom(p.PropertyType)) p.Converter = new ObjectReference();
                return p;
            }
            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var c = base.CreateObjectContract(objectType);
                if (typeof(Object).IsAssignableFrom(objectType)) c.DefaultCreator = null;
                return c;
            }
        }

        /// <summary>Asset references: a Resources path when read, the instance id when written.</summary>
        class ObjectReference : JsonConverter
        {
            public override bool CanConvert(Type t) => typeof(Object).IsAssignableFrom(t);
            public override object ReadJson(JsonReader reader, Type t, object existing, JsonSerializer s)
            {
                var token = JToken.Load(reader);
                return token.Type == JTokenType.String ? Resources.Load((string)token, t) : null;
            }
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer s)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("instanceID");
                writer.WriteValue(value is Object o && o != null ? o.GetInstanceID() : 0);
                writer.WriteEndObject();
            }
        }

        static readonly JsonSerializerSettings s_settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityRules(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
        };

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint) =>
            obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, s_settings);
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            var obj = Activator.CreateInstance(type, true);
            Serializer.InitDefaults(obj);
            if (!string.IsNullOrEmpty(json)) JsonConvert.PopulateObject(json, obj, s_settings);
            return obj;
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (!string.IsNullOrEmpty(json)) JsonConvert.PopulateObject(json, objectToOverwrite, s_settings);
        }
    }
}
