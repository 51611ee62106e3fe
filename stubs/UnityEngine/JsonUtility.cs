// Stand-in for UnityEngine.JsonUtility (Unity engine), written from the calls in src/; hands on to Newtonsoft.Json.
// Like the engine's serializer it writes public fields and [SerializeField] fields, not properties.
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        sealed class FieldsOnly : DefaultContractResolver
        {
            protected override System.Collections.Generic.List<MemberInfo> GetSerializableMembers(System.Type objectType)
            {
                System.Collections.Generic.List<MemberInfo> members = new System.Collections.Generic.List<MemberInfo>();
                for (System.Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsDefined(typeof(System.NonSerializedAttribute), false)) continue;
                        if (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) members.Add(f);
                    }
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = true;
                p.Writable = true;
                return p;
            }
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new FieldsOnly() };

        /// <summary>
        /// Newtonsoft writes and reads dictionaries, bare arrays and primitives here, and needs no
        /// [Serializable] on nested classes; Unity's JsonUtility skips dictionary fields and
        /// rejects top-level arrays and primitives.
        /// </summary>
        public static string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj, settings);
        }

        public static T FromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, settings);
        }
    }
}
