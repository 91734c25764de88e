// Stand-in for Unity's UnityEngine.Component, Behaviour and MonoBehaviour: lifecycle state and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public partial class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject => _gameObject;

        public Transform transform => _gameObject?.transform;

        public override string name
        {
            get => _gameObject != null ? _gameObject.name : base.name;
            set
            {
                if (_gameObject != null)
                {
                    _gameObject.name = value;
                }
            }
        }

        public T GetComponent<T>() => _gameObject.GetComponent<T>();

        public Component GetComponent(Type type) => _gameObject.GetComponent(type);

        public T[] GetComponents<T>() => _gameObject.GetComponents<T>();

        public void GetComponents<T>(List<T> results) => _gameObject.GetComponents(results);

        public T GetComponentInChildren<T>() => _gameObject.GetComponentInChildren<T>();

        public T GetComponentInChildren<T>(bool includeInactive) => _gameObject.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>() => _gameObject.GetComponentsInChildren<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive) => _gameObject.GetComponentsInChildren<T>(includeInactive);

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) => _gameObject.GetComponentsInChildren(includeInactive, results);
    }

    public partial class Behaviour : Component
    {
        private bool _enabled = true;
        internal bool _awoken;
        internal bool _live;
        internal bool _started;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value)
                {
                    return;
                }
                _enabled = value;
                EngineLoop.Sync(this);
            }
        }

        public bool isActiveAndEnabled => !_destroyed && _live;

        internal virtual void EngineAwake()
        {
        }

        internal virtual void EngineEnable()
        {
        }

        internal virtual void EngineDisable()
        {
        }

        internal virtual void EngineDestroy()
        {
        }
    }

    public partial class MonoBehaviour : Behaviour
    {
        internal override void EngineAwake() => MagicMethods.Call(this, "Awake");

        internal override void EngineEnable() => MagicMethods.Call(this, "OnEnable");

        internal override void EngineDisable()
        {
            MagicMethods.Call(this, "OnDisable");
            if (!_destroyed && !gameObject.activeInHierarchy)
            {
                StopAllCoroutines();
            }
        }

        internal override void EngineDestroy()
        {
            StopAllCoroutines();
            MagicMethods.Call(this, "OnDestroy");
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (_destroyed || !gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            return Coroutine.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine) => routine?.Stop();

        public void StopAllCoroutines() => Coroutine.StopWhere(c => c.Owner == this);

    }

    // Finds magic methods (Awake, Update, OnApplicationPause...) by name at any access level, cached per type.
    internal static class MagicMethods
    {
        private static readonly Dictionary<(Type, string, int), MethodInfo> _cache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (_cache.TryGetValue(key, out var found))
            {
                return found;
            }
            for (var t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition)
                    {
                        found = m;
                        break;
                    }
                }
            }
            _cache[key] = found;
            return found;
        }

        internal static void Call(Object target, string name, params object[] args)
        {
            var method = Find(target.GetType(), name, args.Length);
            if (method == null)
            {
                return;
            }
            var result = Invoke(target, method, args);
            // Here any magic method that returns an IEnumerator runs as a coroutine, while Unity
            // allows this for Start and the collision and trigger messages but rejects it for
            // Awake, Update and similar.
            if (result is IEnumerator routine && target is MonoBehaviour mb && !mb._destroyed && mb.gameObject.activeInHierarchy)
            {
                Coroutine.Start(mb, routine);
            }
        }

        // SendMessage: a method with no parameter, or one parameter taking the value.
        internal static bool Send(MonoBehaviour target, string name, object value)
        {
            var method = Find(target.GetType(), name, 1);
            if (method == null || (value != null && !method.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
            {
                method = Find(target.GetType(), name, 0);
                if (method == null)
                {
                    return false;
                }
                Invoke(target, method, Array.Empty<object>());
                return true;
            }
            Invoke(target, method, new[] { value });
            return true;
        }

        internal static object Invoke(object target, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(method.IsStatic ? null : target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }
    }
}
