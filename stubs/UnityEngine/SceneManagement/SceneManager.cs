// Stand-in for Unity's UnityEngine.SceneManagement: scenes by build index, built by code the host registers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single
    }

    public struct Scene
    {
        internal int Index;

        public int buildIndex => Index;

        /// <summary>
        /// Every root object not kept across loads is returned, whatever this scene's index is,
        /// while Unity returns only the roots that belong to that scene.
        /// </summary>
        public GameObject[] GetRootGameObjects() => EngineLoop.GameObjects.Where(g => !g._destroyed && g.transform.parent == null && !g._dontDestroyOnLoad && !g._isPrefab).ToArray();

        public override bool Equals(object obj) => obj is Scene s && s.Index == Index;
        public override int GetHashCode() => Index;
    }

    public static class SceneManager
    {
        private static readonly Dictionary<int, (string name, Action build)> _scenes = new Dictionary<int, (string, Action)>();
        private static readonly List<(int index, LoadSceneMode mode, AsyncOperation op)> _pending = new List<(int, LoadSceneMode, AsyncOperation)>();
        private static int _active = -1;

        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        // Host: the code that builds the scene of that build index (it runs with Awake held back until it returns).
        public static void RegisterScene(int buildIndex, string name, Action build) => _scenes[buildIndex] = (name, build);

        public static Scene GetActiveScene() => new Scene { Index = _active };

        public static Scene GetSceneByBuildIndex(int buildIndex) => new Scene { Index = buildIndex };

        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => Queue(sceneBuildIndex, mode);

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Queue(sceneBuildIndex, LoadSceneMode.Single);

        private static AsyncOperation Queue(int index, LoadSceneMode mode)
        {
            if (!_scenes.ContainsKey(index))
            {
                Debug.LogError($"Scene with build index {index} couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            var op = new AsyncOperation();
            _pending.Add((index, mode, op));
            return op;
        }

        // Runs at the start of a frame: loads queued scenes (an async one waits while allowSceneActivation is false).
        internal static void ProcessPendingLoad()
        {
            while (_pending.Count > 0 && _pending[0].op.allowSceneActivation)
            {
                var (index, mode, op) = _pending[0];
                _pending.RemoveAt(0);
                LoadNow(index, mode);
                op.Complete();
            }
        }

        // Host: load a scene at once (the first scene at start).
        public static void LoadNow(int index, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var old = GetActiveScene();
            if (mode == LoadSceneMode.Single)
            {
                foreach (var go in old.GetRootGameObjects())
                {
                    EngineLoop.DestroyNow(go);
                }
                _active = index;
            }
            EngineLoop.Build(_scenes[index].build);
            var scene = GetSceneByBuildIndex(index);
            sceneLoaded?.Invoke(scene, mode);
        }

        internal static void ResetState()
        {
            _scenes.Clear();
            _pending.Clear();
            _active = -1;
            sceneLoaded = null;
        }
    }
}
