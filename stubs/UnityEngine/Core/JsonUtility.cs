// Stand-in for UnityEngine.JsonUtility with Unity's rules, through Newtonsoft.Json: public fields and
// [SerializeField] private fields, of serializable types only ([Serializable] classes/structs, Unity's
// structs, primitives, strings, enums as numbers, arrays and List<T>); no properties, no dictionaries.
// Missing fields keep the object's defaults.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        sealed class UnityRules : DefaultContractResolver
        {
            const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

            protected override List<MemberInfo> GetSerializableMembers(Type type)
            {
                var list = new List<MemberInfo>();
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                    list.InsertRange(0, t.GetFields(Inst).Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Serializable(f.FieldType)));
                return list;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }

            static bool Serializable(Type t, bool inList = false)
            {
                if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
                if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                    return !inList && (!t.IsArray || t.GetArrayRank() == 1) && Serializable(t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0], true);
                // Fields referencing UnityEngine.Object are left out entirely here, while Unity's
                // JsonUtility writes them as an instance ID.
                if (typeof(Object).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || typeof(System.Collections.IDictionary).IsAssignableFrom(t)) return false;
                return t.IsValueType && t.Namespace == "UnityEngine" || Cloner.UserSerializable(t);
            }
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityRules(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            NullValueHandling = NullValueHandling.Ignore,
        };

        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);
        public static string ToJson(object obj, bool prettyPrint = false) =>
            obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
    }
}
