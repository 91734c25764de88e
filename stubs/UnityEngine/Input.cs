// Stand-in for Unity's Input: keys, touches and the mouse, fed by the host one frame at a time.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
        public float pressure { get; set; }
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _up = new HashSet<KeyCode>();
        private static readonly List<(KeyCode key, bool press)> _queuedKeys = new List<(KeyCode, bool)>();
        private static readonly List<Touch> _queuedTouches = new List<Touch>();
        private static Touch[] _touches = new Touch[0];

        public static Vector3 mousePosition { get; set; }
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool anyKey => _held.Count > 0;
        public static bool anyKeyDown => _down.Count > 0;
        public static bool touchSupported => true;
        public static Touch[] touches => _touches.ToArray();
        public static int touchCount => _touches.Length;

        // Host: the key goes down in the next frame and up in the frame after (a tap).
        public static void PressKey(KeyCode key)
        {
            _queuedKeys.Add((key, true));
            _queuedKeys.Add((key, false));
        }

        // Host: hold a key down (from the next frame) or release it.
        public static void SetKey(KeyCode key, bool down) => _queuedKeys.Add((key, down));

        // Host: touches seen during the next frame only.
        public static void QueueTouches(params Touch[] touches) => _queuedTouches.AddRange(touches);

        internal static void BeginFrame()
        {
            _down.Clear();
            _up.Clear();
            var handled = new HashSet<KeyCode>();
            for (int i = 0; i < _queuedKeys.Count; i++)
            {
                var (key, press) = _queuedKeys[i];
                if (handled.Contains(key))
                {
                    continue;
                }
                handled.Add(key);
                _queuedKeys.RemoveAt(i--);
                if (press && _held.Add(key))
                {
                    _down.Add(key);
                }
                else if (!press && _held.Remove(key))
                {
                    _up.Add(key);
                }
            }
            _touches = _queuedTouches.ToArray();
            _queuedTouches.Clear();
        }

        public static bool GetKeyDown(KeyCode key) => _down.Contains(key);
        public static bool GetKey(KeyCode key) => _held.Contains(key);
        public static bool GetKeyUp(KeyCode key) => _up.Contains(key);
        public static bool GetMouseButtonDown(int button) => _down.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButton(int button) => _held.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => _up.Contains(KeyCode.Mouse0 + button);
        public static Touch GetTouch(int index) => _touches[index];
        public static float GetAxis(string axisName) => 0f;
        public static bool GetButtonDown(string buttonName) => buttonName == "Cancel" && _down.Contains(KeyCode.Escape);

        internal static void ResetState()
        {
            _held.Clear();
            _down.Clear();
            _up.Clear();
            _queuedKeys.Clear();
            _queuedTouches.Clear();
            _touches = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }
}
