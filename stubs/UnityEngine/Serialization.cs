// Stand-in for the Unity engine: the serializer behind JsonUtility and the Resources data, over
// Newtonsoft.Json with Unity's rules: fields only, public or [SerializeField], not static, readonly
// or [NonSerialized]; lists are replaced on overwrite. An engine object field is written and read
// as its resource path (data files name the asset they point to).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    internal static class UnitySerializer
    {
        /// <summary>
        /// A null field of a serializable class is written and read back as null here. Unity's
        /// serializer never leaves such a field null: it writes an object filled with default
        /// values.
        /// </summary>
        static readonly JsonSerializerSettings _settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            NullValueHandling = NullValueHandling.Include,
        };

        public static string ToJson(object obj, bool pretty)
        {
            return JsonConvert.SerializeObject(obj, pretty ? Formatting.Indented : Formatting.None, _settings);
        }

        public static void Overwrite(string json, object target)
        {
            JsonConvert.PopulateObject(json, target, _settings);
        }

        public static object FromJson(string json, Type type)
        {
            // A ScriptableObject type is built through CreateInstance here, so Awake and OnEnable
            // run before the fields are filled. Unity's JsonUtility.FromJson refuses such types
            // and needs FromJsonOverwrite instead.
            object target = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type)
                : type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true)
                    : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            Overwrite(json, target);
            return target;
        }

        /// <summary>The fields Unity serializes on this type, base classes first.</summary>
        public static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(object) && !IsEngineObjectType(t); t = t.BaseType)
                chain.Insert(0, t);
            var seen = new HashSet<string>();
            foreach (var t in chain)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!IsSerializableType(f.FieldType) || !seen.Add(f.Name)) continue;
                    yield return f;
                }
        }

        static readonly HashSet<Type> _engineBases = new HashSet<Type>
        {
            typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject),
            typeof(GameObject), typeof(Transform),
        };

        static bool IsEngineObjectType(Type t) { return _engineBases.Contains(t); }

        static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsPointer) return false;
            if (t.IsGenericType && !t.IsValueType && t.GetCustomAttribute<SerializableAttribute>() == null) return false;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return t.IsSerializable && !t.IsAbstract;
        }

        class UnityContractResolver : DefaultContractResolver
        {
            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                var props = new List<JsonProperty>();
                foreach (var f in SerializedFields(type))
                {
                    var p = CreateProperty(f, memberSerialization);
                    p.Readable = true;
                    p.Writable = true;
                    if (typeof(Object).IsAssignableFrom(f.FieldType)) p.Converter = AssetReferenceConverter.Instance;
                    var element = ElementType(f.FieldType);
                    if (element != null && typeof(Object).IsAssignableFrom(element)) p.ItemConverter = AssetReferenceConverter.Instance;
                    props.Add(p);
                }
                return props;
            }

            protected override JsonContract CreateContract(Type objectType)
            {
                if (objectType.IsPrimitive || objectType == typeof(string) || objectType.IsEnum || IsCollection(objectType))
                    return base.CreateContract(objectType);
                return CreateObjectContract(objectType);
            }

            static bool IsCollection(Type t) { return t.IsArray || typeof(IEnumerable).IsAssignableFrom(t) && t != typeof(string); }
        }

        static Type ElementType(Type t)
        {
            if (t.IsArray) return t.GetElementType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
            return null;
        }

        class AssetReferenceConverter : JsonConverter
        {
            public static readonly AssetReferenceConverter Instance = new AssetReferenceConverter();

            public override bool CanConvert(Type objectType) { return typeof(Object).IsAssignableFrom(objectType); }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null) return null;
                if (reader.TokenType == JsonToken.String) return Resources.Load((string)reader.Value, objectType);
                serializer.Deserialize(reader);
                return existingValue;
            }

            /// <summary>
            /// An engine object is written as its resource path, or as its name when Resources has
            /// no path for it. A string is read back through Resources.Load. Unity's JsonUtility
            /// writes such references as instance IDs instead.
            /// </summary>
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                var obj = value as Object;
                if (obj == null) writer.WriteNull();
                else writer.WriteValue(Resources.PathOf(obj) ?? obj.name);
            }
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static string ToJson(object obj, bool prettyPrint)
        {
            return obj == null ? string.Empty : UnitySerializer.ToJson(obj, prettyPrint);
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            return UnitySerializer.FromJson(json, type);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            UnitySerializer.Overwrite(json, objectToOverwrite);
        }
    }
}
