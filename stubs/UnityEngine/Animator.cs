// Stand-in for Unity's Animator: keeps bool parameters; delivers the animation events the host registers for states and bools.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class Animator : Behaviour
    {
        private class EventSpec
        {
            public float Delay;
            public string Method;
            public string GameObjectName;
        }

        private static readonly Dictionary<int, List<EventSpec>> _events = new Dictionary<int, List<EventSpec>>();
        private static readonly List<Animator> _animators = new List<Animator>();

        [NonSerialized] private Dictionary<int, bool> _parameters = new Dictionary<int, bool>();
        [NonSerialized] private List<(float time, string method)> _pending = new List<(float, string)>();

        public float speed { get; set; } = 1f;

        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (char c in name ?? "")
            {
                hash = (hash ^ c) * 16777619;
            }
            return (int)hash;
        }

        // Host: when the state is played (or the bool set true), call method after that many seconds
        // of game time on the components of the animator's GameObject (only on objects of that name, if one is given).
        public static void RegisterEvent(string stateOrParameter, float afterSeconds, string methodName, string gameObjectName = null)
        {
            int hash = StringToHash(stateOrParameter);
            if (!_events.TryGetValue(hash, out var list))
            {
                _events[hash] = list = new List<EventSpec>();
            }
            list.Add(new EventSpec { Delay = afterSeconds, Method = methodName, GameObjectName = gameObjectName });
        }

        internal static void ResetState()
        {
            _events.Clear();
            _animators.Clear();
        }

        internal override void EngineEnable()
        {
            _animators.Add(this);
        }

        internal override void EngineDisable()
        {
            _animators.Remove(this);
            _pending.Clear();
            _parameters.Clear();
        }

        private void Enter(int hash, bool changesState)
        {
            var specs = _events.TryGetValue(hash, out var list) ? list.Where(e => e.GameObjectName == null || e.GameObjectName == gameObject.name).ToList() : new List<EventSpec>();
            if (!changesState && specs.Count == 0)
            {
                return;
            }
            _pending.Clear();
            foreach (var e in specs)
            {
                _pending.Add((Time.time + e.Delay / Math.Max(speed, 1e-6f), e.Method));
            }
        }

        // Fires the animation events that are due, like the animator update between Update and LateUpdate.
        internal static void StepAll()
        {
            foreach (var a in _animators.ToArray())
            {
                if (a._destroyed || !a.isActiveAndEnabled || a.speed <= 0f)
                {
                    continue;
                }
                foreach (var p in a._pending.Where(p => p.time <= Time.time).ToList())
                {
                    a._pending.Remove(p);
                    a.gameObject.SendMessage(p.method, null, SendMessageOptions.DontRequireReceiver);
                    if (a._destroyed || !a.isActiveAndEnabled)
                    {
                        break;
                    }
                }
            }
        }

        public void Play(int stateNameHash) => Play(stateNameHash, -1, 0f);

        /// <summary>
        /// The layer and normalizedTime arguments are ignored here, while Unity plays the state on
        /// that layer, starting from that point in the state.
        /// </summary>
        public void Play(int stateNameHash, int layer, float normalizedTime) => Enter(stateNameHash, true);

        public void SetBool(int id, bool value)
        {
            bool old = GetBool(id);
            _parameters[id] = value;
            if (value && !old)
            {
                Enter(id, false);
            }
        }

        public bool GetBool(int id) => _parameters.TryGetValue(id, out var v) && v;

        /// <summary>
        /// Only the stored bools and the scheduled events are cleared here, while Unity's Rebind
        /// also rebinds the animated properties and returns the animator to its default state.
        /// </summary>
        public void Rebind()
        {
            _parameters.Clear();
            _pending.Clear();
        }
    }
}
