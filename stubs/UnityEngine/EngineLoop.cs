// Stand-in for Unity's player loop: the host drives frames; lifecycle calls, coroutines, animation events, destroys, scene loads.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> GameObjects = new List<GameObject>();
        internal static readonly List<Behaviour> Behaviours = new List<Behaviour>();
        private static readonly List<(Object obj, float time)> _pendingDestroys = new List<(Object, float)>();
        private static int _buildDepth;

        public static event Action FrameEnded;

        // Runs build with Awake/OnEnable held back until it returns, like a scene or prefab being loaded.
        public static void Build(Action build)
        {
            _buildDepth++;
            try
            {
                build();
            }
            finally
            {
                _buildDepth--;
            }
            if (_buildDepth == 0)
            {
                foreach (var go in GameObjects.Where(g => !g._destroyed && g.transform.parent == null).ToArray())
                {
                    SyncTree(go);
                }
            }
        }

        internal static bool Building => _buildDepth > 0;

        // Host: a new prefab root: an asset outside the scene (never awake, not found, kept across scene loads)
        // whose Instantiate copies are live objects. Children parented under it are part of the prefab.
        public static GameObject NewPrefab(string name, params Type[] components)
        {
            GameObject go = null;
            Build(() =>
            {
                go = new GameObject(name, components);
                go._isPrefab = true;
            });
            return go;
        }

        internal static void Register(Behaviour b) => Behaviours.Add(b);

        // Brings a behaviour's Awake/OnEnable/OnDisable state in line with its object's activity.
        internal static void Sync(Behaviour b)
        {
            if (Building || b._destroyed || b.gameObject == null)
            {
                return;
            }
            bool active = b.gameObject.activeInHierarchy;
            if (active && !b._awoken)
            {
                b._awoken = true;
                b.EngineAwake();
                if (b._destroyed)
                {
                    return;
                }
                active = b.gameObject.activeInHierarchy;
            }
            bool live = active && b.enabled && b._awoken;
            if (live && !b._live)
            {
                b._live = true;
                b.EngineEnable();
            }
            else if (!live && b._live)
            {
                b._live = false;
                b.EngineDisable();
            }
        }

        internal static void SyncTree(GameObject go)
        {
            if (Building || go == null || go._destroyed)
            {
                return;
            }
            foreach (var b in go.Components.OfType<Behaviour>().ToArray())
            {
                Sync(b);
            }
            foreach (var child in go.transform.Children.ToArray())
            {
                SyncTree(child.gameObject);
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            _pendingDestroys.Add((obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj))
            {
                return;
            }
            switch (obj)
            {
                case GameObject go:
                    foreach (var child in go.transform.Children.ToArray())
                    {
                        DestroyNow(child.gameObject);
                    }
                    foreach (var c in go.Components.ToArray().Reverse())
                    {
                        if (!(c is Transform))
                        {
                            DestroyNow(c);
                        }
                    }
                    go.transform.parent?.Children.Remove(go.transform);
                    go.transform._destroyed = true;
                    go._destroyed = true;
                    GameObjects.Remove(go);
                    break;
                case Transform t:
                    DestroyNow(t.gameObject);
                    break;
                case Behaviour b:
                    if (b._live)
                    {
                        b._live = false;
                        b.EngineDisable();
                    }
                    if (b._awoken)
                    {
                        b.EngineDestroy();
                    }
                    b.gameObject.Components.Remove(b);
                    b._destroyed = true;
                    Behaviours.Remove(b);
                    break;
                case Component c:
                    c.gameObject.Components.Remove(c);
                    c._destroyed = true;
                    break;
                case ScriptableObject so:
                    MagicMethods.Call(so, "OnDisable");
                    MagicMethods.Call(so, "OnDestroy");
                    so._destroyed = true;
                    break;
                default:
                    obj._destroyed = true;
                    break;
            }
        }

        // One frame: time, input, scene load, Start, Update, coroutines, animation events, LateUpdate,
        // end-of-frame coroutines, destroys, then FrameEnded (the other stand-ins finish their async work there).
        public static void Step(float deltaTime)
        {
            // Step advances time by the fixed deltaTime it is given and calls no FixedUpdate.
            // Unity's player loop instead measures each frame's real duration and also runs
            // FixedUpdate at its fixed timestep.
            Time.Advance(deltaTime);
            Input.BeginFrame();
            SceneManager.ProcessPendingLoad();
            RunStarts();
            ForEachLive(b => b is MonoBehaviour mb && b._started, b => MagicMethods.Call((MonoBehaviour)b, "Update"));
            Coroutine.StepAll(false);
            Animator.StepAll();
            ForEachLive(b => b is MonoBehaviour && b._started, b => MagicMethods.Call((MonoBehaviour)b, "LateUpdate"));
            Coroutine.StepAll(true);
            RunDestroys();
            FrameEnded?.Invoke();
        }

        // Steps frames of deltaTime until seconds of game time have passed.
        public static void Run(float seconds, float deltaTime = 1f / 30f)
        {
            float end = Time.time + seconds - deltaTime * 0.5f;
            while (Time.time < end)
            {
                Step(deltaTime);
            }
        }

        private static void RunStarts()
        {
            foreach (var b in Behaviours.ToArray())
            {
                if (b._live && !b._started && !b._destroyed)
                {
                    b._started = true;
                    if (b is MonoBehaviour mb)
                    {
                        MagicMethods.Call(mb, "Start");
                    }
                }
            }
        }

        private static void ForEachLive(Func<Behaviour, bool> filter, Action<Behaviour> call)
        {
            foreach (var b in Behaviours.ToArray())
            {
                if (!b._destroyed && b._live && filter(b))
                {
                    call(b);
                }
            }
        }

        private static void RunDestroys()
        {
            foreach (var entry in _pendingDestroys.ToArray())
            {
                if (entry.time <= Time.time)
                {
                    _pendingDestroys.Remove(entry);
                    DestroyNow(entry.obj);
                }
            }
        }

        public static void SendApplicationFocus(bool focus) => SendToAll("OnApplicationFocus", focus);

        public static void SendApplicationPause(bool pause) => SendToAll("OnApplicationPause", pause);

        private static void SendToAll(string method, object arg)
        {
            foreach (var b in Behaviours.ToArray())
            {
                if (b is MonoBehaviour mb && !mb._destroyed && mb._awoken)
                {
                    MagicMethods.Call(mb, method, arg);
                }
            }
        }

        // Clears the whole world: objects, time, scenes, resources, input and application settings.
        public static void Reset()
        {
            // The objects of the world that ends read as destroyed (== null), as the game's singletons expect of a new run.
            foreach (var gameObject in GameObjects)
            {
                gameObject._destroyed = true;
                gameObject.Components.ForEach(c => c._destroyed = true);
            }
            GameObjects.Clear();
            Behaviours.Clear();
            _pendingDestroys.Clear();
            _buildDepth = 0;
            FrameEnded = null;
            Coroutine.ResetAll();
            Time.ResetClock();
            Input.ResetState();
            SceneManager.ResetState();
            Resources.ResetState();
            Application.ResetState();
            Animator.ResetState();
            Screen.ResetState();
            QualitySettings.ResetState();
        }
    }
}
