/*
 * Adapts the native sampler, which works with sample indexes, to the string ids used on the Unity
 * side. Load extracts the sample files, loads them natively, and records the ids in load order, so
 * an id's position in _loadedSampleIds is its native index. Native start and stop events arrive on
 * another thread. A nested dispatcher component queues them, and in its Update on the main thread
 * it turns each index back into an id and raises SampleStarted or SampleStopped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BRAROTIA.Audio.Internal.Android.Mgae;
using UnityEngine;

namespace BRAROTIA.Audio.Internal.Android
{
    public class AndroidSampler : SamplerUnit
    {
        private readonly Mgae.SamplerUnit _samplerUnit;
        private readonly MonoBehaviour _monoBehaviour;

        public event Action<string> SampleStarted;
        public event Action<string> SampleStopped;

        // We need this because the Unity side manipulates sample ids (e.g. "test") whereas the 
        // underlying Java SDK uses indexes (e.g. "0"). We need to keep track of sample ids to be able to
        // understand them.
        private readonly List<string> _loadedSampleIds;
        private UnityDispatcher _androidSamplerDispatcher;

        public AndroidSampler(MonoBehaviour monoBehaviour, Mgae.SamplerUnit samplerUnit)
        {
            _monoBehaviour = monoBehaviour;
            _samplerUnit = samplerUnit;
            _loadedSampleIds = new List<string>();

            // See UnityDispatcher below - 2 out of 3 methods of this class are called by non-UI thread
            var dispatcherGO = new GameObject("AndroidSamplerUnityDispatcher");
            var dispatcher = dispatcherGO.AddComponent<UnityDispatcher>();
            dispatcher.SetAndroidSampler(this);
            dispatcher.transform.parent = monoBehaviour.transform;
            samplerUnit.SampleStarted += dispatcher.SamplerUnitOnSampleStarted;
            samplerUnit.SampleStopped += dispatcher.SamplerUnitOnSampleStopped;
        }

        public void Load(SamplerConfiguration configuration, Action<LoadingResult> completion)
        {
            var job = LoadJob(configuration, completion);
            // The coroutine runs on the given MonoBehaviour. If that object is destroyed before
            // the load ends, the load stops and completion is not called.
            _monoBehaviour.StartCoroutine(job);
        }

        public void Start(string sampleId)
        {
            // An id that was never loaded gives -1 from IndexOf, and that -1 is passed on to the
            // native call unchanged.
            var sampleIndex = GetSampleIndex(sampleId);
            _samplerUnit.PlaySample(sampleIndex);
        }

        public void Stop(string sampleId)
        {
            var sampleIndex = GetSampleIndex(sampleId);
            _samplerUnit.StopSample(sampleIndex);
        }

        public float GetTotalTime(string sampleId)
        {
            var sampleIndex = GetSampleIndex(sampleId);
            return _samplerUnit.GetDuration(sampleIndex);
        }

        public void StopAll()
        {
            // Stops each index from 0 up to the number of ids recorded by the last successful
            // Load.
            for (var i = 0; i < _loadedSampleIds.Count; i++) _samplerUnit.StopSample(i);
        }

        /**
         * Here we manipulate indexes instead of strings so we can record them in our list.
         */

        private int GetSampleIndex(string sampleId)
        {
            // An id's position equals its native index because ids are added in the same order as
            // the paths handed to the native load.
            return _loadedSampleIds.IndexOf(sampleId);
        }

        private string GetSampleId(int sampleIndex)
        {
            // An event index outside the loaded range throws here, on the main thread, inside the
            // dispatcher's Update.
            if (sampleIndex < 0 || sampleIndex >= _loadedSampleIds.Count)
                throw new IndexOutOfRangeException("Index must be in range [0; " + _loadedSampleIds.Count + "[ Found: "
                                                   + sampleIndex);

            return _loadedSampleIds[sampleIndex];
        }

        /**
          * Handle extraction, keeping track of samples loaded so that we can work with indexes instead of ids
          */

        private IEnumerator LoadJob
            (SamplerConfiguration samplerConfiguration, Action<LoadingResult> completion)
        {
            var resourcePaths = new List<string>();
            var diskPaths = new List<string>();

            var internalSamples = samplerConfiguration.GetInternalSamples();
            var externalSamples = samplerConfiguration.GetExternalSamples();

            var newSampleIds = new List<string>();
            var samplePathHolder = new SamplePathHolder();
            
            // Internal samples are added first, then external ones. The same order is used for
            // newSampleIds and samplePathHolder, which keeps id positions and native indexes
            // aligned. For example, reward (internal) becomes 0 and shapeOfYou (external) becomes
            // 1.
            foreach (var pair in internalSamples)
            {
                var sampleId = pair.Key;
                // Resource names get ".opus" appended here; disk paths below are used exactly as
                // given.
                var resourcePath = pair.Value + ".opus";
                resourcePaths.Add(resourcePath);
                newSampleIds.Add(sampleId);
                samplePathHolder.AddResourcePath(resourcePath);
            }

            foreach (var pair in externalSamples)
            {
                var sampleId = pair.Key;
                var diskPath = pair.Value;
                diskPaths.Add(diskPath);
                newSampleIds.Add(sampleId);
                samplePathHolder.AddDiskPath(diskPath);
            }

            var extractor = new ExtractorImpl();
            var request = extractor.CreateRequestForSamplerFiles(resourcePaths, diskPaths);
            extractor.RemoveUnusedFiles(request);

            var extractorJob = extractor.Extract(request);
            // Checks once per frame until the extraction job is no longer InProgress.
            yield return new WaitUntil(() => extractorJob.GetStatus() != ExtractorStatus.InProgress);

            // On Error the failure is reported and the recorded ids stay as they were.
            if (extractorJob.GetStatus() == ExtractorStatus.Error)
            {
                completion(new LoadingResult(LoadingStatus.Failed));
                yield break;
            }

            _samplerUnit.Load(samplePathHolder);
            
            // Ids are replaced only after the native load call. The old mapping is swapped for the
            // new one as a whole, not merged with it.
            _loadedSampleIds.Clear();
            _loadedSampleIds.AddRange(newSampleIds);

            completion(LoadingResult.Ok());
        }

        /**
         * Events also work on indexes so we need to re-map when invoked them.
         */

        private void SamplerUnitOnSampleStopped(int sampleIndex)
        {
            var sampleId = GetSampleId(sampleIndex);
            SampleStopped?.Invoke(sampleId);
        }

        private void SamplerUnitOnSampleStarted(int sampleIndex)
        {
            var sampleId = GetSampleId(sampleIndex);
            SampleStarted?.Invoke(sampleId);
        }

        /**
         * The native sampler events arrive on a thread that is NOT the UI thread, so they cannot interact
         * directly with Unity. Therefore, we queue them here and forward them to the AndroidSampler instance
         * from the UI thread instead.
         */

        private class UnityDispatcher : MonoBehaviour
        {
            /// <summary>
            /// Both event kinds share one int queue. A started index i is enqueued as 20000000 + i,
            /// and a stopped one as 30000000 + i. Update tests the stopped offset first: index 3
            /// started becomes 20000003, which is below 30000000 but not below 20000000, so it
            /// decodes back to 3 as a start. This holds only while indexes stay below 10000000.
            /// </summary>
            private const int MessageTypeSampleStopped = 30000000;
            private const int MessageTypeSampleStarted = 20000000;

            private AndroidSampler _androidSampler;
            /// <summary>
            /// Written from the native event thread and read in Update on the main thread, so every
            /// access locks it.
            /// </summary>
            private readonly Queue<int> _messages = new Queue<int>();

            public void SetAndroidSampler(AndroidSampler androidSampler)
            {
                _androidSampler = androidSampler;
            }

            private void Update()
            {
                // Handlers run while the lock is held, so an enqueue from the native thread waits
                // until the queue has been drained.
                lock (_messages)
                {
                    while (_messages.Count > 0)
                    {
                        var message = _messages.Dequeue();

                        if (message >= MessageTypeSampleStopped)
                        {
                            var sampleIndex = message - MessageTypeSampleStopped;
                            _androidSampler.SamplerUnitOnSampleStopped(sampleIndex);
                        }
                        else if (message >= MessageTypeSampleStarted)
                        {
                            var sampleIndex = message - MessageTypeSampleStarted;
                            _androidSampler.SamplerUnitOnSampleStarted(sampleIndex);
                        }
                    }
                }
            }

            /// <summary>
            /// Called from the native thread; it only enqueues and leaves all Unity work to Update.
            /// </summary>
            public void SamplerUnitOnSampleStopped(int sampleIndex)
            {
                lock (_messages) _messages.Enqueue(MessageTypeSampleStopped + sampleIndex);
            }

            public void SamplerUnitOnSampleStarted(int sampleIndex)
            {
                lock (_messages) _messages.Enqueue(MessageTypeSampleStarted + sampleIndex);
            }
        }
    }
}
