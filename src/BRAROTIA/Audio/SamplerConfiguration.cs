/*
 * Samples to load into a sampler: ids with a resource path (internal) or a disk path (external),
 * each kept in the order added.
 */
using System.Collections.Generic;

namespace BRAROTIA.Audio
{
    public class SamplerConfiguration
    {
        private readonly List<KeyValuePair<string, string>> _internalSamples = new List<KeyValuePair<string, string>>();
        private readonly List<KeyValuePair<string, string>> _externalSamples = new List<KeyValuePair<string, string>>();

        public void AddInternal(string sampleId, string resourcePath)
        {
            _internalSamples.Add(new KeyValuePair<string, string>(sampleId, resourcePath));
        }

        public void AddExternal(string sampleId, string diskPath)
        {
            _externalSamples.Add(new KeyValuePair<string, string>(sampleId, diskPath));
        }

        public List<KeyValuePair<string, string>> GetInternalSamples()
        {
            return _internalSamples;
        }

        public List<KeyValuePair<string, string>> GetExternalSamples()
        {
            return _externalSamples;
        }
    }
}
