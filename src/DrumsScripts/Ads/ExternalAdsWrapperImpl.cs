/*
 * Front for the ad calls. Loading, initialization state and registration pass straight to the
 * ExternalAdsAddOn. Display wraps the closing callback so that audio rendering is switched on when
 * an ad closes.
 */
using System;
using DrumsScripts.Audio;
using DrumsScripts.Common;
using BRAROTIA.Ads;

namespace DrumsScripts.Ads
{
    public class ExternalAdsWrapperImpl : ExternalAdsWrapper
    {
        private readonly ExternalAdsAddOn _externalAdsAddOn;
        private readonly PlayerManager _playerManager;

        public ExternalAdsWrapperImpl(ExternalAdsAddOn externalAdsAddOn, PlayerManager playerManager)
        {
                Precondition.CheckNotNull(externalAdsAddOn);
                Precondition.CheckNotNull(playerManager);
                _externalAdsAddOn = externalAdsAddOn;
                _playerManager = playerManager;
        }

        public void LoadContent(PlacementType type, string placementName, Action<PlacementLoadingState> loadingResult, bool displayWhenReady = false)
        {
                _externalAdsAddOn.LoadContent(type, placementName, loadingResult, displayWhenReady);
        }

        public void DisplayContent(PlacementType type, string placementName, Action<PlacementShowHideResult> displayCompletion, Action<PlacementInteractionState> closingCompletion = null)
        {
                // The add-on always receives a non-null closing callback. For every closing state,
                // that callback calls SetAudioRendering(true) and then forwards the state to
                // closingCompletion if one was given. Audio is touched only when the add-on
                // actually invokes this callback; the editor add-on, for example, does so only for
                // reward videos.
                _externalAdsAddOn.DisplayContent(type, placementName, displayCompletion, (PlacementInteractionState state) =>
                {
                        _playerManager.SetAudioRendering(true);
                        if (closingCompletion != null)
                        {
                                closingCompletion(state);
                        }
                });
        }

        public bool IsSdkInitialized()
        {
                return _externalAdsAddOn.IsInitialized();
        }

        public void RegisterToInitialization(Action onInitialization)
        {
                _externalAdsAddOn.RegisterToInitialization(onInitialization);
        }

        public void UnregisterToInitialization(Action onInitialization)
        {
                _externalAdsAddOn.UnregisterToInitialization(onInitialization);
        }
    }
}
