/*
 * Runs AsyncJob instances as coroutines and keeps a map from each running job to its coroutine so
 * that it can be cancelled. A job that finishes is removed and called back with true. A cancelled
 * job is stopped, removed and called back with false.
 */
using System.Collections;
using System.Collections.Generic;
using DrumsScripts.Common;
using JetBrains.Annotations;
using UnityEngine;

namespace DrumsScripts.Async
{
    public class AsyncJobExecutorBehaviour : MonoBehaviour, AsyncJobExecutor
    {
        /// <summary>
        /// Keys are compared by reference, since AsyncJob defines no equality of its own. The map
        /// is created in Awake, so Execute and Cancel need Awake to have run.
        /// </summary>
        [NotNull] private Dictionary<AsyncJob, Coroutine> _startedCoroutine;

        private void Awake()
        {
            _startedCoroutine = new Dictionary<AsyncJob, Coroutine>();
        }

        public void Execute([NotNull] AsyncJob asyncJob)
        {
            // Executing a job that is already running does nothing, so it is neither restarted nor
            // duplicated.
            if (_startedCoroutine.ContainsKey(asyncJob))
            {
                return;
            }
            
            var coroutine = StartCoroutine(WrappedAsyncJob(asyncJob));
            _startedCoroutine[asyncJob] = coroutine;
        }

        /// <summary>
        /// Cancelling a job that is not running, or that has already finished, does nothing and
        /// does not invoke the callback.
        /// </summary>
        public void Cancel(AsyncJob asyncJob)
        {
            if (!_startedCoroutine.ContainsKey(asyncJob))
            {
                return;
            }
            
            var coroutine = _startedCoroutine[asyncJob];
            StopCoroutine(coroutine);
            _startedCoroutine.Remove(asyncJob);

            asyncJob.NotifyCallback(false);
        }

        /// <summary>
        /// Unity runs the yielded enumerator as a nested coroutine and resumes here only after it
        /// finishes. A stopped coroutine never reaches the lines below, which is why Cancel removes
        /// the job and reports false itself.
        /// </summary>
        private IEnumerator WrappedAsyncJob([NotNull] AsyncJob asyncJob)
        {
            yield return asyncJob.GetTasks();

            _startedCoroutine.Remove(asyncJob);

            asyncJob.NotifyCallback(true);
        }
    }
}
