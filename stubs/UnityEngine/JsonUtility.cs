// Stand-in for Unity's JsonUtility on Newtonsoft.Json, with Unity's field rules: public and [SerializeField] fields only,
// base-class fields first, no properties, FormerlySerializedAs names accepted on read, engine object references left out.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings _settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldResolver(),
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            NullValueHandling = NullValueHandling.Include,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            FloatParseHandling = FloatParseHandling.Double
        };

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }
            var type = obj.GetType();
            if (type.IsPrimitive || obj is string || type.IsEnum || type.IsArray)
            {
                return "{}";
            }
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, _settings);
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        /// <summary>
        /// Unity's JsonUtility also offers FromJsonOverwrite, which fills an existing object, but
        /// this stub has no such method.
        /// </summary>
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            }
            return Normalize(JsonConvert.DeserializeObject(json, type, _settings), 0);
        }

        // Unity's serializer never leaves a serialized list, array or [Serializable] class field null.
        private static object Normalize(object obj, int depth)
        {
            // Filling of null fields stops below seven nested levels. Unity's serializer follows
            // nested [Serializable] classes down to its depth limit of ten.
            if (obj == null || depth > 7 || obj is string || obj.GetType().IsPrimitive)
            {
                return obj;
            }
            if (obj is System.Collections.IList list)
            {
                foreach (var item in list)
                {
                    Normalize(item, depth + 1);
                }
                return obj;
            }
            foreach (var f in UnityFieldResolver.UnityFields(obj.GetType()))
            {
                var value = f.GetValue(obj);
                if (value == null)
                {
                    value = UnityFieldResolver.DefaultFor(f.FieldType, false);
                    if (value != null && !f.FieldType.IsValueType)
                    {
                        f.SetValue(obj, value);
                    }
                }
                if (value != null && !f.FieldType.IsValueType)
                {
                    Normalize(value, depth + 1);
                }
            }
            return obj;
        }

        private class UnityFieldResolver : DefaultContractResolver
        {
            internal static bool IsSerializableType(Type t, int depth = 0)
            {
                if (depth > 1)
                {
                    return false;
                }
                if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal))
                {
                    return true;
                }
                if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface)
                {
                    return false;
                }
                if (t.IsArray)
                {
                    return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), depth + 1);
                }
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                {
                    return IsSerializableType(t.GetGenericArguments()[0], depth + 1);
                }
                if (t.IsValueType && t.Namespace != null && t.Namespace.StartsWith("UnityEngine"))
                {
                    return true;
                }
                return t.Attributes.HasFlag(TypeAttributes.Serializable) && !(t.Namespace ?? "").StartsWith("System");
            }

            protected override List<MemberInfo> GetSerializableMembers(Type objectType) => UnityFields(objectType).Cast<MemberInfo>().ToList();

            // The value Unity writes or reads for a null field: "" for strings (on write), empty lists/arrays, a new instance of a class.
            internal static object DefaultFor(Type t, bool forWrite)
            {
                if (t == typeof(string))
                {
                    return forWrite ? "" : null;
                }
                if (t.IsArray)
                {
                    return Array.CreateInstance(t.GetElementType(), 0);
                }
                if (t.IsValueType || t.IsAbstract || typeof(Object).IsAssignableFrom(t))
                {
                    return null;
                }
                var ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                return ctor != null ? ctor.Invoke(null) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            }

            private class NullAsDefault : IValueProvider
            {
                private readonly IValueProvider _inner;
                private readonly Type _type;

                public NullAsDefault(IValueProvider inner, Type type)
                {
                    _inner = inner;
                    _type = type;
                }

                public object GetValue(object target) => _inner.GetValue(target) ?? DefaultFor(_type, true);

                public void SetValue(object target, object value) => _inner.SetValue(target, value);
            }

            internal static IEnumerable<FieldInfo> UnityFields(Type type)
            {
                var chain = new List<Type>();
                for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(ValueType); t = t.BaseType)
                {
                    chain.Insert(0, t);
                }
                foreach (var t in chain)
                {
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // A public readonly field still passes this test and is read and written,
                        // because only non-public readonly fields are skipped. Unity serializes no
                        // readonly field at all.
                        if (f.Attributes.HasFlag(FieldAttributes.NotSerialized) || f.IsInitOnly && !f.IsPublic || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || !IsSerializableType(f.FieldType))
                        {
                            continue;
                        }
                        yield return f;
                    }
                }
            }

            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                var properties = new List<JsonProperty>();
                foreach (var f in UnityFields(type))
                {
                    var p = CreateProperty(f, memberSerialization);
                    p.PropertyName = f.Name;
                    p.Readable = true;
                    p.Writable = true;
                    p.Ignored = false;
                    p.ShouldSerialize = null;
                    p.ValueProvider = new NullAsDefault(p.ValueProvider, f.FieldType);
                    properties.Add(p);
                    foreach (var old in f.GetCustomAttributes<FormerlySerializedAsAttribute>())
                    {
                        var alias = CreateProperty(f, memberSerialization);
                        alias.PropertyName = old.oldName;
                        alias.Readable = false;
                        alias.Writable = true;
                        alias.Ignored = false;
                        if (properties.All(x => x.PropertyName != old.oldName))
                        {
                            properties.Add(alias);
                        }
                    }
                }
                return properties;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var contract = base.CreateObjectContract(objectType);
                if (contract.DefaultCreator == null && !objectType.IsAbstract && !objectType.IsInterface)
                {
                    contract.DefaultCreator = () => System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(objectType);
                }
                return contract;
            }
        }
    }
}
