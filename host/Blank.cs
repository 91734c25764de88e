/*
 * Builds GameObjects with components by reflection and gives each still-null serialized field a
 * new empty value, so the scene builders only set what the game reads. Make creates the object,
 * parents it, adds the component and calls Fill. Fill walks the class chain down to engine types
 * and asks Create for one value per field. Create recurses through Fill for nested components,
 * ScriptableObjects and serializable classes, and stops past depth 6. Prefab-named fields and
 * Prefab<T> place their objects under the Assets holder, which is made on first use. Get and Set
 * reach fields by name through the class chain, and Button and Wire add persistent OnClick
 * listeners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DrumsHost
{
    /// <summary>
    /// Does the scene file's part: makes GameObjects with components and fills their serialized references with blank
    /// objects, so that only what the game reads is written by hand in the scene builders.
    /// </summary>
    public static class Blank
    {
        /// <summary>
        /// DeclaredOnly makes GetFields return only each class's own fields, so Fill's walk up
        /// BaseType sees each field once.
        /// </summary>
        private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // Holder of the prefabs, an asset outside the scene: its parts get no lifecycle calls, their copies do.
        private static GameObject _assets;

        /// <summary>
        /// Created on first use and reused after that; the != null test uses Unity's comparison, so
        /// a destroyed holder is made again.
        /// </summary>
        public static GameObject Assets => _assets != null ? _assets : _assets = EngineLoop.NewPrefab("Assets");

        public static T Make<T>(string name, Component parent = null) where T : Component
        {
            return (T)Make(typeof(T), name, parent);
        }

        public static Component Make(Type type, string name, Component parent = null)
        {
            var gameObject = NewObject(name);
            if (parent != null)
            {
                // With false the child keeps its local values, so it sits at its parent's origin.
                gameObject.transform.SetParent(parent.transform, false);
            }
            // A Transform request returns the object's own transform, because a second one can't
            // be added; any other type is added and then filled from depth 0.
            var component = type == typeof(Transform) ? gameObject.transform : gameObject.AddComponent(type);
            Fill(component);
            return component;
        }

        // A prefab: a filled object under the asset holder.
        public static T Prefab<T>(string name) where T : Component
        {
            // Parenting under the Assets holder keeps the prefab out of the scene.
            return Make<T>(name, Assets.transform);
        }

        // Fills every serialized field of a component (and the components it creates) that is still empty.
        public static void Fill(object target, int depth = 0)
        {
            // Stops at the first engine-assembly type or at object, so fields of MonoBehaviour,
            // Component and their bases are never touched.
            for (var type = target.GetType(); type != null && !IsEngineType(type); type = type.BaseType)
            {
                foreach (var field in type.GetFields(Fields))
                {
                    // Fields that already hold a value, from an initializer or an earlier step,
                    // are kept; value-type fields are never null and are always skipped, so a
                    // second Fill adds nothing.
                    if (!IsSerialized(field) || field.GetValue(target) != null)
                    {
                        continue;
                    }
                    // The leading underscore is trimmed, so a field _rowButton yields an object
                    // named rowButton; the owning component becomes the parent of created objects,
                    // and the owner is null for plain objects.
                    var value = Create(field.FieldType, field.Name.TrimStart('_'), target as Component, depth);
                    // Create returns null for types it doesn't build, and such fields stay null.
                    if (value != null)
                    {
                        field.SetValue(target, value);
                    }
                }
            }
        }

        public static void Set(object target, string fieldName, object value)
        {
            // Walks from the runtime type up the base chain, so a private field declared on a base
            // class is found; the first class that declares the name wins, and
            // MissingFieldException is thrown when none does.
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(fieldName, Fields);
                if (field != null)
                {
                    field.SetValue(target, value);
                    return;
                }
            }
            throw new MissingFieldException(target.GetType().Name, fieldName);
        }

        public static object Get(object target, string fieldName)
        {
            // Same walk as Set; an unset field returns null and doesn't throw.
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(fieldName, Fields);
                if (field != null)
                {
                    return field.GetValue(target);
                }
            }
            throw new MissingFieldException(target.GetType().Name, fieldName);
        }

        private static object Create(Type type, string name, Component owner, int depth)
        {
            // Cases are checked in order and the first match wins, so the string, array and list
            // cases apply even past depth 6.
            if (type == typeof(string))
            {
                return "";
            }
            if (type.IsArray)
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Activator.CreateInstance(type);
            }
            // Past depth 6 nothing more is built, which ends recursion between types that refer to
            // each other.
            if (type.IsAbstract || type.IsInterface || depth > 6)
            {
                return null;
            }
            // A field _itemPrefab yields the name itemPrefab, which matches without regard to
            // case, so its object goes under Assets and not under the owner.
            if (name.EndsWith("Prefab", StringComparison.OrdinalIgnoreCase))
            {
                // A prefab field holds an asset, not an object of the scene.
                owner = Assets.transform;
            }
            if (type == typeof(GameObject))
            {
                var gameObject = NewObject(name);
                if (owner != null)
                {
                    gameObject.transform.SetParent(owner.transform, false);
                }
                return gameObject;
            }
            // An Animator or Canvas field whose name contains internal reuses or adds the
            // component on the owner's own object, not on a child, so two such fields get the same
            // component.
            if (owner != null && (type == typeof(Animator) || type == typeof(Canvas)) && name.ToLowerInvariant().Contains("internal"))
            {
                // A screen's own canvas and animator sit on the screen's object: the clips' events reach it there.
                return owner.gameObject.GetComponent(type) ?? owner.gameObject.AddComponent(type);
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                var gameObject = NewObject(name);
                if (owner != null)
                {
                    gameObject.transform.SetParent(owner.transform, false);
                }
                // Transform and RectTransform can't be added again, so the new object's own
                // transform is returned; NewObject makes it a RectTransform.
                var component = type == typeof(Transform) || type == typeof(RectTransform)
                    ? gameObject.transform
                    : gameObject.AddComponent(type);
                // The new component's own fields are filled one level deeper.
                Fill(component, depth + 1);
                return component;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                var asset = ScriptableObject.CreateInstance(type);
                asset.name = name;
                Fill(asset, depth + 1);
                return asset;
            }
            // Other engine objects are built through a parameterless constructor, private ones
            // included; TextAsset fields and types without such a constructor stay null.
            if (typeof(Object).IsAssignableFrom(type) && type != typeof(TextAsset))
            {
                var constructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (constructor == null)
                {
                    return null;
                }
                var asset = (Object)constructor.Invoke(null);
                asset.name = name;
                return asset;
            }
            // Plain serializable classes with a public parameterless constructor are built and
            // filled in turn; delegates and any enumerable type other than string, arrays and
            // List<> stay null.
            if (!type.IsValueType && type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type) && !typeof(IEnumerable).IsAssignableFrom(type))
            {
                var constructor = type.GetConstructor(Type.EmptyTypes);
                if (constructor == null)
                {
                    return null;
                }
                var value = constructor.Invoke(null);
                Fill(value, depth + 1);
                return value;
            }
            return null;
        }

        // A button on a new child object, wired to a handler the way the scene wires it.
        public static UnityEngine.UI.Button Button(Component parent, string name, Object target, string method)
        {
            // The child has only a transform, and Wire gives it its Button.
            return Wire(Make<Transform>(name, parent), target, method);
        }

        // A scene button's OnClick entry, on the object's own Button (added when it has none).
        public static UnityEngine.UI.Button Wire(Component owner, Object target, string method)
        {
            // An existing Button is reused; the persistent listener names a target object and
            // method, the form a scene stores.
            var button = owner.gameObject.GetComponent<UnityEngine.UI.Button>() ?? owner.gameObject.AddComponent<UnityEngine.UI.Button>();
            button.onClick.AddPersistentListener(target, method);
            return button;
        }

        // Objects of a canvas carry a RectTransform.
        public static GameObject NewObject(string name)
        {
            return new GameObject(name, typeof(RectTransform));
        }

        private static bool IsSerialized(FieldInfo field)
        {
            // Static, readonly and const fields and fields marked NonSerialized are never filled;
            // of the rest, public fields and [SerializeField] ones count.
            if (field.IsStatic || field.IsInitOnly || field.IsLiteral || field.IsDefined(typeof(NonSerializedAttribute)))
            {
                return false;
            }
            return field.IsPublic || field.IsDefined(typeof(SerializeField));
        }

        private static bool IsEngineType(Type type)
        {
            // Types from the assembly that defines UnityEngine.Object end Fill's walk up the class
            // chain.
            return type.Assembly == typeof(Object).Assembly || type == typeof(object);
        }
    }
}
