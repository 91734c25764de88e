// Stand-in for Unity's coroutine scheduler and yield instructions (Coroutine, WaitForSeconds, WaitUntil, AsyncOperation...).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed partial class Coroutine : YieldInstruction
    {
        private static readonly List<Coroutine> _running = new List<Coroutine>();
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private readonly List<Coroutine> _waiters = new List<Coroutine>();
        private object _wait;
        private int _waitFrame;
        private float _waitUntil;

        internal MonoBehaviour Owner { get; private set; }
        internal bool Done { get; private set; }

        private Coroutine()
        {
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { Owner = owner };
            c._stack.Push(routine);
            _running.Add(c);
            c.Advance();
            return c;
        }

        internal void Stop()
        {
            Done = true;
            _running.Remove(this);
        }

        internal static void StopWhere(Predicate<Coroutine> match)
        {
            foreach (var c in _running.ToArray())
            {
                if (match(c))
                {
                    c.Stop();
                }
            }
        }

        internal static void ResetAll() => _running.Clear();

        // Resumes every coroutine whose wait is over; endOfFrame selects the WaitForEndOfFrame ones.
        internal static void StepAll(bool endOfFrame)
        {
            foreach (var c in _running.ToArray())
            {
                if (c.Done)
                {
                    continue;
                }
                if (Object.IsNull(c.Owner))
                {
                    c.Stop();
                    continue;
                }
                if ((c._wait is WaitForEndOfFrame) == endOfFrame && c.Ready())
                {
                    c.Advance();
                }
            }
        }

        private bool Ready()
        {
            if (_wait is WaitForEndOfFrame)
            {
                return true;
            }
            if (Time.frameCount <= _waitFrame)
            {
                return false;
            }
            switch (_wait)
            {
                case WaitForSeconds _:
                    return Time.time >= _waitUntil;
                case CustomYieldInstruction custom:
                    return !custom.keepWaiting;
                case AsyncOperation op:
                    return op.isDone;
                case Coroutine other:
                    return other.Done;
                default:
                    return true;
            }
        }

        private void Advance()
        {
            while (!Done)
            {
                var top = _stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish();
                    return;
                }
                if (Done)
                {
                    return;
                }
                if (!moved)
                {
                    _stack.Pop();
                    if (_stack.Count == 0)
                    {
                        Finish();
                        return;
                    }
                    continue;
                }
                var current = top.Current;
                _waitFrame = Time.frameCount;
                _wait = current;
                switch (current)
                {
                    case WaitForSeconds w:
                        _waitUntil = Time.time + w.Seconds;
                        return;
                    case CustomYieldInstruction _:
                        // Checked from the next frame on, like Unity (a yield never resumes in the same call).
                        return;
                    case Coroutine other:
                        if (other.Done)
                        {
                            continue;
                        }
                        other._waiters.Add(this);
                        return;
                    case IEnumerator nested:
                        _stack.Push(nested);
                        continue;
                    default:
                        return;
                }
            }
        }

        private void Finish()
        {
            Stop();
            foreach (var w in _waiters.ToArray())
            {
                if (!w.Done && w._wait == this && !Object.IsNull(w.Owner))
                {
                    w.Advance();
                }
            }
            _waiters.Clear();
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public virtual void Reset()
        {
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;

        public WaitUntil(Func<bool> predicate)
        {
            _predicate = predicate;
        }

        public override bool keepWaiting => !_predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;

        public WaitWhile(Func<bool> predicate)
        {
            _predicate = predicate;
        }

        public override bool keepWaiting => _predicate();
    }

    // Done when the work finishes; subclasses (web requests, scene loads) call Complete().
    public partial class AsyncOperation : YieldInstruction
    {
        private bool _isDone;

        public virtual bool isDone => _isDone;

        /// <summary>
        /// This class's isDone ignores the flag, while in Unity a scene load with it set false
        /// stays unfinished until it is set true.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;

        protected internal void Complete()
        {
            if (_isDone)
            {
                return;
            }
            _isDone = true;
        }
    }
}
