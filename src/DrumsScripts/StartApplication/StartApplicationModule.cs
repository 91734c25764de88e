/*
 * Constructs the start-screen dependencies. It requires a non-null sample provider and returns a
 * new Android required-resource extension on every call, which reports that nothing needs loading.
 */
using DrumsScripts.Common;
using DrumsScripts.Sample;
using UnityEngine;

namespace DrumsScripts.StartApplication
{
    /// <summary>
    /// Scope constructor for StartApplication graph.
    /// </summary>
    public class StartApplicationModule
    {
        private readonly SampleProvider _sampleProvider;

        public StartApplicationModule(SampleProvider sampleProvider)
        {
            Precondition.CheckNotNull(sampleProvider);
            
            _sampleProvider = sampleProvider;
        }

        public StartApplicationRequiredResourceExtension ProvideStartApplicationRequiredResourceExtension()
        {
            return new StartApplicationRequiredResourceExtensionAndroid();
        }
    }
}
