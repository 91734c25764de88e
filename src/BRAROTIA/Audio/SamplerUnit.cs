/*
 * Sampler loaded from a configuration with a completion callback; it starts and stops samples by
 * string id and raises an event on each start and stop.
 */
using System;

namespace BRAROTIA.Audio
{
    public interface SamplerUnit
    {
        event Action<string> SampleStarted;

        event Action<string> SampleStopped;

        void Load(SamplerConfiguration configuration, Action<LoadingResult> completion);

        void Start(string sampleId);

        void Stop(string sampleId);

        float GetTotalTime(string sampleId);

        void StopAll();
    }
}
