// Stand-in for Unity's Input: keys, touches and the mouse, fed by the host one frame at a time.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        /// <summary>
        /// Escape is the only key defined here, while Unity's KeyCode has a member for every key.
        /// </summary>
        Escape = 27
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
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();
        private static readonly List<(KeyCode key, bool press)> _queuedKeys = new List<(KeyCode, bool)>();
        private static readonly List<Touch> _queuedTouches = new List<Touch>();
        private static Touch[] _touches = new Touch[0];

        /// <summary>
        /// This stub gives mousePosition a setter, while Unity's Input.mousePosition is read-only.
        /// </summary>
        public static Vector3 mousePosition { get; set; }
        public static Touch[] touches => _touches.ToArray();

        // Host: the key goes down in the next frame and up in the frame after (a tap).
        public static void PressKey(KeyCode key)
        {
            _queuedKeys.Add((key, true));
            _queuedKeys.Add((key, false));
        }

        // Host: touches seen during the next frame only.
        public static void QueueTouches(params Touch[] touches) => _queuedTouches.AddRange(touches);

        internal static void BeginFrame()
        {
            _down.Clear();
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
                else if (!press)
                {
                    _held.Remove(key);
                }
            }
            _touches = _queuedTouches.ToArray();
            _queuedTouches.Clear();
        }

        public static bool GetKeyDown(KeyCode key) => _down.Contains(key);
        internal static void ResetState()
        {
            _held.Clear();
            _down.Clear();
            _queuedKeys.Clear();
            _queuedTouches.Clear();
            _touches = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }
}
