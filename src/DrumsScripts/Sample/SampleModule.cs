/*
 * Holds the dependencies needed to build a sample manager. Each ProvideSampleManager call creates
 * a new SampleManagerImpl. The calls share one last-used-pack storage, and each reads the
 * subscription state from the in-app manager at that moment.
 */
using DrumsScripts.Audio;
using DrumsScripts.Common;
using DrumsScripts.Store;

namespace DrumsScripts.Sample
{
    public class SampleModule
    {
        private readonly AudioManager _audioManager;
        private readonly SamplePackRepository _samplePackRepository;
        private readonly InAppManager _inAppManager;
        private readonly LastUsedSamplePackStorage _lastUsedSamplePackStorage;
        private readonly SampleProvider _sampleProvider;

        public SampleModule(
            AudioManager audioManager,
            SamplePackRepository samplePackRepository,
            SampleProvider sampleProvider,
            InAppManager inAppManager
        )
        {
            Precondition.CheckNotNull(audioManager);
            Precondition.CheckNotNull(samplePackRepository);
            Precondition.CheckNotNull(sampleProvider);
            Precondition.CheckNotNull(inAppManager);
            
            _audioManager = audioManager;
            _samplePackRepository = samplePackRepository;
            _sampleProvider = sampleProvider;
            _inAppManager = inAppManager;
            // One storage instance is shared by every manager this module provides.
            _lastUsedSamplePackStorage = new LastUsedSamplePackStorageImpl();
        }

        public SampleManager ProvideSampleManager()
        {
            return new SampleManagerImpl(
                _audioManager,
                _samplePackRepository,
                _sampleProvider,
                _lastUsedSamplePackStorage,
                _inAppManager.IsSubscribe()
            );
        }
    }
}
