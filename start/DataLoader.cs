// The assets the scenes would hand in, read from data/: each asset is a JSON file holding one object whose fields
// are the asset's serialized fields (public or [SerializeField], as the engine stores them). A field of an engine
// object type (a config, a Sprite, a TextAsset...) holds either the asset's path under data/ without ".json"
// (loaded once, so every field that names it shares it) or, for an asset of its own, the object inline. "$type"
// names the class where the field's type is a base class (the polymorphic lists of effects, conditions...).
// A path with no JSON file but a file of that name (Model2.bytes) becomes a TextAsset; a path with neither
// becomes a blank placeholder of the field's type (art, sound). In a prefab, an object on a field whose part the
// layout made (a label child) fills that part: {"Key": "news.gift.desc"} gives a label its key.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using UnityEngine;

public class DataLoader
{
    public readonly string Root;
    private readonly Dictionary<string, UnityEngine.Object> loaded = new Dictionary<string, UnityEngine.Object>();
    private readonly JsonSerializer serializer;

    public DataLoader(string root = null)
    {
        Root = root ?? FindRoot();
        serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            SerializationBinder = new ShortNameBinder(),
            ContractResolver = new FieldResolver(),
            Converters = { new AssetConverter(this) },
        });
    }

    /// <summary>data/ beside the working folder or any folder above it (the repository's root).</summary>
    public static string FindRoot()
    {
        for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
        {
            var data = Path.Combine(dir.FullName, "data");
            if (File.Exists(Path.Combine(data, "Config.json"))) return data;
        }
        throw new DirectoryNotFoundException("data/Config.json not found above " + AppContext.BaseDirectory);
    }

    public Config LoadConfig() => Load<Config>("Config");

    public T Load<T>(string path) where T : UnityEngine.Object => (T)Load(path, typeof(T));

    public UnityEngine.Object Load(string path, Type type)
    {
        if (loaded.TryGetValue(path, out var asset)) return asset;
        var json = Path.Combine(Root, path + ".json");
        var file = Path.Combine(Root, path);
        if (File.Exists(json))
        {
            var token = JObject.Parse(File.ReadAllText(json));
            if (type == typeof(GameObject))
            {
                // A prefab: a template carrying the components its copies are asked for.
                // "fields" holds a component's field values by its class name.
                var components = token["components"].Select(c => ShortNameBinder.Find(c.ToString())).ToArray();
                var prefab = new SceneBuilder(this).Template(Path.GetFileName(path), components);
                foreach (var c in prefab.GetComponents<Component>())
                    if (token["fields"]?[c.GetType().Name] is JObject fields)
                        using (var reader = fields.CreateReader()) serializer.Populate(reader, c);
                return loaded[path] = prefab;
            }
            var name = token["$type"]?.ToString();
            asset = Create(name != null ? ShortNameBinder.Find(name) : type);
            loaded[path] = asset; // before populating, so that assets may name each other
            using (var reader = token.CreateReader()) serializer.Populate(reader, asset);
        }
        else if (File.Exists(file) && type.IsAssignableFrom(typeof(UnityEngine.TextAsset)))
        {
            asset = new UnityEngine.TextAsset(File.ReadAllBytes(file));
            loaded[path] = asset;
        }
        else
        {
            asset = Create(type);
            loaded[path] = asset;
        }
        asset.name = Path.GetFileName(path);
        return asset;
    }

    private static UnityEngine.Object Create(Type type)
    {
        if (typeof(UnityEngine.ScriptableObject).IsAssignableFrom(type)) return UnityEngine.ScriptableObject.CreateInstance(type);
        if (type == typeof(UnityEngine.Material)) return new UnityEngine.Material(new UnityEngine.Shader()); // a blank material
        return (UnityEngine.Object)Activator.CreateInstance(type);
    }

    /// <summary>Engine objects: a path names a shared asset, an inline object is an asset of its own.</summary>
    private class AssetConverter : JsonConverter
    {
        private readonly DataLoader loader;
        public AssetConverter(DataLoader loader) { this.loader = loader; }
        public override bool CanWrite => false;
        public override bool CanConvert(Type objectType) => typeof(UnityEngine.Object).IsAssignableFrom(objectType);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null) return null;
            if (reader.TokenType == JsonToken.String) return loader.Load((string)reader.Value, objectType);
            var token = JObject.Load(reader);
            // On a prefab's part that the layout made (a label), its values (the label's key).
            if (existingValue is Component part && part)
            {
                using (var inner = token.CreateReader()) serializer.Populate(inner, part);
                return part;
            }
            var name = token["$type"]?.ToString();
            var asset = Create(name != null ? ShortNameBinder.Find(name) : objectType);
            using (var inner = token.CreateReader()) serializer.Populate(inner, asset);
            if (token["name"] == null) asset.name = asset.GetType().Name;
            return asset;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();
    }

    /// <summary>The fields the engine serializes: public or [SerializeField], not [NonSerialized].</summary>
    private class FieldResolver : DefaultContractResolver
    {
        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            var members = new List<MemberInfo>();
            for (var t = objectType; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    if (f.IsPublic || f.IsDefined(typeof(UnityEngine.SerializeField))) members.Add(f);
                }
            }
            if (typeof(UnityEngine.Object).IsAssignableFrom(objectType)) members.Add(typeof(UnityEngine.Object).GetProperty("name"));
            return members;
        }

        protected override JsonObjectContract CreateObjectContract(Type objectType)
        {
            var contract = base.CreateObjectContract(objectType);
            contract.OnDeserializedCallbacks.Add((o, context) => FillEmpty(o, 0));
            return contract;
        }

        /// <summary>As the engine's serializer: a serialized string, list, array or plain class field is never null.</summary>
        private void FillEmpty(object obj, int depth)
        {
            if (depth > 7) return;
            foreach (var member in GetSerializableMembers(obj.GetType()).OfType<FieldInfo>())
            {
                var type = member.FieldType;
                if (member.GetValue(obj) != null || typeof(UnityEngine.Object).IsAssignableFrom(type)) continue;
                object value = null;
                if (type == typeof(string)) value = "";
                else if (type.IsArray) value = Array.CreateInstance(type.GetElementType(), 0);
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(type);
                else if (type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute)) && type.GetConstructor(Type.EmptyTypes) != null)
                {
                    value = Activator.CreateInstance(type);
                    FillEmpty(value, depth + 1);
                }
                if (value != null) member.SetValue(obj, value);
            }
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var property = base.CreateProperty(member, memberSerialization);
            property.Readable = property.Writable = true;
            return property;
        }
    }

    /// <summary>"$type" holds a class's plain name (or full name for a namespaced one).</summary>
    private class ShortNameBinder : ISerializationBinder
    {
        private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        public static Type Find(string name)
        {
            lock (types)
            {
                if (types.Count == 0)
                {
                    foreach (var t in new[] { typeof(Config).Assembly, typeof(UnityEngine.Object).Assembly }.SelectMany(a => a.GetTypes()))
                    {
                        if (t.FullName != null) types[t.FullName] = t;
                        if (!types.ContainsKey(t.Name)) types[t.Name] = t;
                    }
                }
                return types.TryGetValue(name, out var type) ? type : throw new JsonSerializationException("unknown $type " + name);
            }
        }

        public Type BindToType(string assemblyName, string typeName) => Find(typeName);

        public void BindToName(Type serializedType, out string assemblyName, out string typeName)
        {
            assemblyName = null;
            typeName = serializedType.FullName;
        }
    }
}
