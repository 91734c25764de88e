/*
 * Shows or hides one drum container depending on whether its sample pack is the one currently
 * selected for play in the sample manager. OnStart subscribes to the pack-changed event and syncs
 * at once, so the container is correct before any change arrives. Each later change re-runs the
 * same comparison. OnDestroy must be called to drop the subscription, because the manager holds
 * this presenter's handler until then.
 */
using DrumsScripts.Common;
using DrumsScripts.Drums;
using DrumsScripts.InGame;
using DrumsScripts.Sample;
using JetBrains.Annotations;

namespace DrumsScripts.InGame
{
    public class DrumContainerPresenter
    {
        private readonly DrumContainerView _view;
        private readonly SampleManager _sampleManager;
        private readonly SamplePackId _samplePackId;

        public DrumContainerPresenter([NotNull] DrumContainerView view, [NotNull] SampleManager sampleManager, SamplePackId samplePackId)
        {
            Precondition.CheckNotNull(view);
            Precondition.CheckNotNull(sampleManager);
            
            _view = view;
            _sampleManager = sampleManager;
            _samplePackId = samplePackId;
        }

        public void OnStart()
        {
            _sampleManager.InGameSamplePackChangedEvent += SampleManagerOnInGameSamplePackChangedEvent;
            SyncWithCurrentInGamePack();
        }

        public void OnDestroy()
        {
            _sampleManager.InGameSamplePackChangedEvent -= SampleManagerOnInGameSamplePackChangedEvent;
        }

        public SamplePackId GetSamplePackId()
        {
            return _samplePackId;
        }
        
        private void SampleManagerOnInGameSamplePackChangedEvent()
        {
            SyncWithCurrentInGamePack();
        }

        private void SyncWithCurrentInGamePack()
        {
            SamplePackId currentInGamePackId = _sampleManager.GetInGameSamplePackId();

            // Only an exact id match enables the container; any other current pack disables it.
            bool shouldBeEnabled = currentInGamePackId == _samplePackId;

            if (shouldBeEnabled)
            {
                _view.EnableContainer();
            }
            else
            {
                _view.DisableContainer();
            }
        }
    }
}
