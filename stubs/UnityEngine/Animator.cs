// Stand-in for Unity's Animator: keeps parameters and the current state; delivers the animation events the host registers for states, triggers and bools.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public partial class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public struct AnimatorStateInfo
    {
        internal int Hash;
        internal float Start;
        internal float Length;

        public int fullPathHash => Hash;
        public int shortNameHash => Hash;
        public float length => Length;
        public float normalizedTime => Length > 0f ? (Time.time - Start) / Length : 1f;
        public bool loop => false;
        public bool IsName(string name) => Animator.StringToHash(name) == Hash;
    }

    public enum AnimatorCullingMode
    {
        AlwaysAnimate,
        CullUpdateTransforms,
        CullCompletely
    }

    public enum AnimatorUpdateMode
    {
        Normal,
        AnimatePhysics,
        UnscaledTime
    }

    public partial class Animator : Behaviour
    {
        private class EventSpec
        {
            public float Delay;
            public string Method;
            public string GameObjectName;
        }

        private static readonly Dictionary<int, string> _names = new Dictionary<int, string>();
        private static readonly Dictionary<int, List<EventSpec>> _events = new Dictionary<int, List<EventSpec>>();
        private static readonly List<Animator> _animators = new List<Animator>();

        [NonSerialized] private Dictionary<int, object> _parameters = new Dictionary<int, object>();
        [NonSerialized] private List<(float time, string method)> _pending = new List<(float, string)>();
        [NonSerialized] private AnimatorStateInfo _state;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public bool keepAnimatorControllerStateOnDisable { get; set; }
        public bool applyRootMotion { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }
        public bool isInitialized => isActiveAndEnabled;
        public bool hasBoundPlayables => runtimeAnimatorController != null;

        // The name of the last played state (host and tests read it), or null.
        public string CurrentStateName => _names.TryGetValue(_state.Hash, out var n) ? n : null;

        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (char c in name ?? "")
            {
                hash = (hash ^ c) * 16777619;
            }
            int h = (int)hash;
            _names[h] = name;
            return h;
        }

        // Host: when the state is played (or the trigger set, or the bool set true), call method after that many seconds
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

        // Host: the state the animator enters when enabled or rebound (its events fire like a played state's).
        public string DefaultState { get; set; }

        internal override void EngineEnable()
        {
            _animators.Add(this);
            EnterDefault();
        }

        private void EnterDefault()
        {
            if (!string.IsNullOrEmpty(DefaultState))
            {
                Enter(StringToHash(DefaultState), true);
            }
        }

        internal override void EngineDisable()
        {
            _animators.Remove(this);
            _pending.Clear();
            if (!keepAnimatorControllerStateOnDisable)
            {
                _parameters.Clear();
            }
        }

        private void Enter(int hash, bool changesState)
        {
            var specs = _events.TryGetValue(hash, out var list) ? list.Where(e => e.GameObjectName == null || e.GameObjectName == gameObject.name).ToList() : new List<EventSpec>();
            if (!changesState && specs.Count == 0)
            {
                return;
            }
            _pending.Clear();
            _state = new AnimatorStateInfo { Hash = hash, Start = Time.time, Length = specs.Count == 0 ? 0f : specs.Max(e => e.Delay) };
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

        public void Play(string stateName) => Play(StringToHash(stateName), -1, 0f);
        public void Play(string stateName, int layer) => Play(StringToHash(stateName), layer, 0f);
        public void Play(string stateName, int layer, float normalizedTime) => Play(StringToHash(stateName), layer, normalizedTime);
        public void Play(int stateNameHash) => Play(stateNameHash, -1, 0f);
        public void Play(int stateNameHash, int layer) => Play(stateNameHash, layer, 0f);
        public void Play(int stateNameHash, int layer, float normalizedTime) => Enter(stateNameHash, true);
        public void CrossFade(string stateName, float duration) => Play(stateName);
        public void CrossFade(int stateNameHash, float duration) => Play(stateNameHash);

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));

        public void SetTrigger(int id)
        {
            _parameters[id] = true;
            Enter(id, false);
        }

        public void ResetTrigger(string name) => ResetTrigger(StringToHash(name));
        public void ResetTrigger(int id) => _parameters.Remove(id);

        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);

        public void SetBool(int id, bool value)
        {
            bool old = GetParameter<bool>(id);
            _parameters[id] = value;
            if (value && !old)
            {
                Enter(id, false);
            }
        }

        public bool GetBool(string name) => GetParameter<bool>(StringToHash(name));
        public bool GetBool(int id) => GetParameter<bool>(id);
        public void SetFloat(string name, float value) => _parameters[StringToHash(name)] = value;
        public void SetFloat(int id, float value) => _parameters[id] = value;
        public float GetFloat(string name) => GetParameter<float>(StringToHash(name));
        public float GetFloat(int id) => GetParameter<float>(id);
        public void SetInteger(string name, int value) => _parameters[StringToHash(name)] = value;
        public void SetInteger(int id, int value) => _parameters[id] = value;
        public int GetInteger(string name) => GetParameter<int>(StringToHash(name));
        public int GetInteger(int id) => GetParameter<int>(id);

        private T GetParameter<T>(int id) => _parameters.TryGetValue(id, out var v) && v is T t ? t : default;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => _state;

        public void Rebind()
        {
            _parameters.Clear();
            _pending.Clear();
            _state = default;
            if (isActiveAndEnabled)
            {
                EnterDefault();
            }
        }

        public void Update(float deltaTime)
        {
        }
    }
}
