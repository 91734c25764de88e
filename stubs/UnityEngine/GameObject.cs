// Stand-in for Unity's UnityEngine.GameObject: components, activation, hierarchy search, messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed partial class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        private bool _activeSelf = true;
        internal bool _dontDestroyOnLoad;
        internal bool _isPrefab;
        private Transform _transform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, Array.Empty<Type>())
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            EngineLoop.GameObjects.Add(this);
            bool rect = components.Contains(typeof(RectTransform));
            AttachTransform(rect ? new RectTransform() : new Transform());
            foreach (var type in components.Where(t => t != typeof(RectTransform) && t != typeof(Transform)))
            {
                AddComponent(type);
            }
        }

        internal void AttachTransform(Transform t)
        {
            t._gameObject = this;
            t.name = name;
            if (_transform != null)
            {
                _transform.MoveStateTo(t);
                Components[Components.IndexOf(_transform)] = t;
                _transform._destroyed = true;
            }
            else
            {
                Components.Insert(0, t);
            }
            _transform = t;
        }

        public Transform transform => _transform;

        public GameObject gameObject => this;

        public bool activeSelf => _activeSelf;

        [System.Obsolete("GameObject.active is obsolete. Use GameObject.SetActive(), GameObject.activeSelf or GameObject.activeInHierarchy.")]
        public bool active
        {
            get => activeInHierarchy;
            set => SetActive(value);
        }

        // A prefab (an asset the host made with EngineLoop.NewPrefab) and its children are never active: only copies live.
        public bool activeInHierarchy => !_destroyed && _activeSelf && !_isPrefab && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy);

        internal bool IsPrefabPart => _transform.root.gameObject._isPrefab;

        private bool ActiveSelfChain => _activeSelf && (_transform.parent == null || _transform.parent.gameObject.ActiveSelfChain);

        public void SetActive(bool value)
        {
            if (_activeSelf == value || _destroyed)
            {
                return;
            }
            _activeSelf = value;
            EngineLoop.SyncTree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                // Only the first type named by a RequireComponent is added here. Unity's attribute
                // can name up to three types and adds each one that is missing.
                foreach (var needed in new[] { req.m_Type0 })
                {
                    if (needed != null && needed != type && GetComponent(needed) == null)
                    {
                        AddComponent(needed);
                    }
                }
            }
            if (type == typeof(RectTransform) || type == typeof(Transform))
            {
                if (!type.IsInstanceOfType(_transform))
                {
                    AttachTransform(new RectTransform());
                }
                return _transform;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c._gameObject = this;
            Components.Add(c);
            if (c is Behaviour b)
            {
                EngineLoop.Register(b);
                EngineLoop.Sync(b);
            }
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => Components.FirstOrDefault(c => !c._destroyed && type.IsInstanceOfType(c));

        public T[] GetComponents<T>() => Components.Where(c => !c._destroyed && c is T).Cast<T>().ToArray();

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponents<T>());
        }

        public Component[] GetComponents(Type type) => Components.Where(c => !c._destroyed && type.IsInstanceOfType(c)).ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);

        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);

        public Component GetComponentInChildren(Type type, bool includeInactive) => SelfAndDescendants(includeInactive).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive) => SelfAndDescendants(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponentsInChildren<T>(includeInactive));
        }

        internal IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy && !(IsPrefabPart && ActiveSelfChain))
            {
                yield break;
            }
            yield return this;
            foreach (var child in _transform.Children.ToArray())
            {
                foreach (var g in child.gameObject.SelfAndDescendants(includeInactive))
                {
                    yield return g;
                }
            }
        }

        public static GameObject Find(string name)
        {
            var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (var go in EngineLoop.GameObjects.ToArray())
            {
                if (go._destroyed || !go.activeInHierarchy || go.name != parts[0] || (name.Contains('/') && go.transform.parent != null))
                {
                    continue;
                }
                var found = parts.Length == 1 ? go.transform : go.transform.Find(parts[1]);
                if (found != null && found.gameObject.activeInHierarchy)
                {
                    return found.gameObject;
                }
            }
            return null;
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            foreach (var mb in GetComponents<MonoBehaviour>())
            {
                MagicMethods.Send(mb, methodName, value);
            }
        }

    }

    public enum SendMessageOptions
    {
        /// <summary>
        /// Unity's enum also has RequireReceiver, with the value 0, and gives DontRequireReceiver
        /// the value 1. Here DontRequireReceiver is the only member, and its value is 0.
        /// </summary>
        DontRequireReceiver
    }
}
