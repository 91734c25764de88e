/*
 * Pairs a sequence of coroutine steps with a callback that reports whether the sequence ran to
 * completion. Both are required non-null at construction, and AsyncJobExecutorBehaviour runs the
 * steps and calls NotifyCallback.
 */
using System;
using System.Collections;
using DrumsScripts.Common;
using JetBrains.Annotations;

namespace DrumsScripts.Async
{
    public class AsyncJob
    {
        [NotNull] private readonly IEnumerator _tasks;
        [NotNull] private readonly Action<bool> _callback;

        public AsyncJob([NotNull] IEnumerator tasks, [NotNull] Action<bool> callback)
        {
            Precondition.CheckNotNull(tasks);
            Precondition.CheckNotNull(callback);
            
            _tasks = tasks;
            _callback = callback; 
        }

        /// <summary>
        /// The same enumerator instance is returned on every call. It is never recreated.
        /// </summary>
        [NotNull]
        public IEnumerator GetTasks()
        {
            return _tasks;
        }

        public void NotifyCallback(bool success)
        {
            _callback(success);
        }
    }
}
