// Stand-in for Unity's UnityEngine.Events: UnityAction delegates and UnityEvent with persistent (copied with prefabs) listeners.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    // A listener wired like in the editor: a target object and a method name (remapped when a prefab is copied).
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] private List<PersistentCall> _persistentCalls = new List<PersistentCall>();

        // Host: wire a listener the way a scene would (target's method by name, public or not).
        public void AddPersistentListener(Object target, string methodName) => _persistentCalls.Add(new PersistentCall { target = target, methodName = methodName });

        protected void InvokeAll(params object[] args)
        {
            foreach (var p in _persistentCalls.ToArray())
            {
                if (!p.target)
                {
                    continue;
                }
                var method = p.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(m => m.Name == p.methodName)
                    .OrderByDescending(m => m.GetParameters().Length == args.Length)
                    .FirstOrDefault(m => m.GetParameters().Length == args.Length || m.GetParameters().Length == 0);
                if (method == null)
                {
                    Debug.LogError($"Persistent listener {p.methodName} not found on {p.target}");
                    continue;
                }
                Call(() => method.Invoke(p.target, method.GetParameters().Length == 0 ? null : args));
            }
        }

        private static void Call(Action action)
        {
            try
            {
                action();
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void Invoke() => InvokeAll();
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg0) => InvokeAll(arg0);
    }
}
