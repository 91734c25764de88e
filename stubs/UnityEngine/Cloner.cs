// Stand-in for Unity's Instantiate: a deep copy of a GameObject hierarchy (or of an asset), references inside the copy remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();
        private static readonly HashSet<Type> _engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform), typeof(GameObject), typeof(ScriptableObject) };

        internal static Object Clone(Object original, Transform parent)
        {
            if (Object.IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            if (!(original is GameObject) && !(original is Component))
            {
                var copy = (Object)NewInstance(original.GetType());
                var assetMap = new Dictionary<object, object>(ReferenceEqualityComparer.Instance) { [original] = copy };
                CopyFields(original, copy, assetMap);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var root = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject rootCopy = null;
            EngineLoop.Build(() =>
            {
                rootCopy = CopyTree(root, map);
                rootCopy.name = root.name + "(Clone)";
                foreach (var pair in map.ToArray())
                {
                    if (pair.Key is Component c && !(c is Transform))
                    {
                        CopyFields(c, pair.Value, map);
                    }
                }
                if (parent != null)
                {
                    rootCopy.transform.SetParent(parent, false);
                }
            });
            EngineLoop.SyncTree(rootCopy);
            return original is GameObject ? rootCopy : (Object)map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.transform.CopyPlacementFrom(source.transform);
            map[source] = copy;
            map[source.transform] = copy.transform;
            if (!source.activeSelf)
            {
                copy.SetActive(false);
            }
            foreach (var c in source.Components.Where(c => !(c is Transform) && !c._destroyed))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc._gameObject = copy;
                copy.Components.Add(cc);
                if (cc is Behaviour b)
                {
                    b.enabled = ((Behaviour)c).enabled;
                    EngineLoop.Register(b);
                }
                map[c] = cc;
            }
            foreach (var child in source.transform.Children)
            {
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        private static object NewInstance(Type type) =>
            type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);

        private static FieldInfo[] FieldsOf(Type type)
        {
            if (_fields.TryGetValue(type, out var fields))
            {
                return fields;
            }
            var list = new List<FieldInfo>();
            // Every instance field of a user type is copied, including private fields without
            // SerializeField and fields marked NonSerialized, whereas Unity copies only serialized
            // fields and leaves the rest at their initial values.
            for (var t = type; t != null && !_engineBases.Contains(t); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Engine stand-in runtime state (marked NonSerialized) starts fresh in a copy.
                    if (!(f.Attributes.HasFlag(FieldAttributes.NotSerialized) && t.Assembly == typeof(Object).Assembly))
                    {
                        list.Add(f);
                    }
                }
            }
            return _fields[type] = list.ToArray();
        }

        private static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            foreach (var f in FieldsOf(source.GetType()))
            {
                f.SetValue(target, CopyValue(f.GetValue(source), f.FieldType, map));
            }
        }

        private static bool IsPlainSerializable(Type t) =>
            t.IsClass && t.Attributes.HasFlag(TypeAttributes.Serializable) && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly && !(t.Namespace ?? "").StartsWith("System");

        private static object CopyValue(object value, Type declared, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _:
                case Delegate _:
                    return value;
            }
            var type = value.GetType();
            if (type.IsValueType)
            {
                return value;
            }
            // Objects reached twice stay shared in the copy, and a null plain serializable field
            // stays null, whereas Unity's serializer copies such classes by value, giving separate
            // instances and never null.
            if (map.TryGetValue(value, out var done))
            {
                return done;
            }
            if (type.IsArray)
            {
                var array = (Array)value;
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                map[value] = copy;
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), type.GetElementType(), map), i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)value;
                var copy = (IList)Activator.CreateInstance(type, list.Count);
                map[value] = copy;
                foreach (var item in list)
                {
                    copy.Add(CopyValue(item, type.GetGenericArguments()[0], map));
                }
                return copy;
            }
            if (IsPlainSerializable(type))
            {
                var copy = NewInstance(type);
                map[value] = copy;
                CopyFields(value, copy, map);
                return copy;
            }
            // Any other reference, such as a Dictionary or a HashSet, stays shared between
            // original and copy, while Unity does not serialize such fields, so its copy keeps
            // what its own constructor and field initializers give.
            return value;
        }
    }
}
