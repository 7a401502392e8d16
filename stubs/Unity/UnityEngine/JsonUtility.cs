// Stand-in for Unity's JsonUtility on top of Newtonsoft, with Unity's serializer rules: only
// fields (public, or private with [SerializeField]; not static, readonly or [NonSerialized]) of
// supported types: primitives, enums, strings, the engine's structs, [Serializable] classes and
// structs, and one level of arrays or lists of those; no properties, no dictionaries. Writing, a
// null string is "", a null list [] and a null nested class a blank one; an engine object is a
// reference {"instanceID":n}. Reading, values that do not fit a field are skipped; malformed JSON
// or JSON that is not an object throws ArgumentException.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new FieldsOnly(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            Error = (sender, e) => e.ErrorContext.Handled = true
        });

        public static string ToJson(object obj)
        {
            if (obj == null) return "";
            var writer = new System.IO.StringWriter();
            serializer.Serialize(writer, obj);
            return writer.ToString();
        }

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default;
            JToken token;
            try
            {
                using var reader = new JsonTextReader(new System.IO.StringReader(json)) { DateParseHandling = DateParseHandling.None };
                token = JToken.Load(reader);
            }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
            if (token.Type != JTokenType.Object) throw new ArgumentException("JSON must represent an object type.");
            return token.ToObject<T>(serializer);
        }

        sealed class FieldsOnly : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var chain = new List<Type>();
                for (var t = objectType; t != null && t != typeof(object) && !IsEngineObject(t); t = t.BaseType) chain.Insert(0, t);
                return chain.SelectMany(t => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && Supported(f.FieldType))
                    .Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                var field = (FieldInfo)member;
                property.Readable = property.Writable = true;
                property.ValueProvider = new FieldValue(field);
                if (typeof(Object).IsAssignableFrom(field.FieldType)) property.Converter = Reference.Instance;
                else if (typeof(Object).IsAssignableFrom(Element(field.FieldType) ?? typeof(int))) property.ItemConverter = Reference.Instance;
                return property;
            }

            static bool IsEngineObject(Type t) => typeof(Object).IsAssignableFrom(t) && t.Assembly == typeof(Object).Assembly;

            static Type Element(Type t) =>
                t.IsArray && t.GetArrayRank() == 1 ? t.GetElementType()
                : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

            static bool Supported(Type t)
            {
                var element = Element(t);
                if (element != null) return Element(element) == null && Supported(element);
                return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                    || (t.IsValueType && t.Assembly == typeof(Object).Assembly)
                    || (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericTypeDefinition
                        && !t.FullName.StartsWith("System.") && !typeof(Delegate).IsAssignableFrom(t));
            }
        }

        /// <summary>Reads and writes a field; a null is written as Unity writes it.</summary>
        sealed class FieldValue : IValueProvider
        {
            readonly FieldInfo field;
            public FieldValue(FieldInfo field) { this.field = field; }
            public void SetValue(object target, object value) => field.SetValue(target, value);
            public object GetValue(object target)
            {
                var value = field.GetValue(target);
                var t = field.FieldType;
                if (typeof(Object).IsAssignableFrom(t)) return value ?? Reference.None;
                if (value != null || t == field.DeclaringType) return value;
                if (t == typeof(string)) return "";
                if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
                return Activator.CreateInstance(t, true);
            }
        }

        /// <summary>An engine object inside serialized data is a reference, not its contents.</summary>
        sealed class Reference : JsonConverter
        {
            public static readonly Reference Instance = new Reference();
            /// <summary>Stands for a null reference, which Newtonsoft would not hand to a converter.</summary>
            public static readonly object None = new object();
            public override bool CanConvert(Type objectType) => true;
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                var obj = value as Object;
                writer.WriteStartObject();
                writer.WritePropertyName("instanceID");
                writer.WriteValue(obj != null ? obj.GetInstanceID() : 0);
                writer.WriteEndObject();
            }
            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                reader.Skip();
                return existingValue;
            }
        }
    }
}
