/*
 * Passes ad loading, display and initialization tracking through to the wrapper on a device. The
 * two content calls are guarded on whether the wrapper reports itself initialized.
 */
using System;
using BRAROTIA.Ads;

namespace DrumsScripts.Ads
{
    public class ExternalAdsAddOnDevice : ExternalAdsAddOn
    {
        private readonly BRAROTIAMoPubWrapper _moPubWrapper;

        public ExternalAdsAddOnDevice(BRAROTIAMoPubWrapper moPubWrapper)
        {
                _moPubWrapper = moPubWrapper;
        }

        public void LoadContent(PlacementType type, string placementName, Action<PlacementLoadingState> loadingResult, bool displayWhenReady = false)
        {
                // Before initialization no load is attempted; loadingResult is called at once with
                // SDKNotInitialized.
                if (!_moPubWrapper.MoPubIsInitialized())
                {
                        loadingResult(PlacementLoadingState.SDKNotInitialized);
                        return;
                }

                _moPubWrapper.LoadContent(type, placementName, loadingResult, displayWhenReady);
        }

        public void DisplayContent(PlacementType type, string placementName, Action<PlacementShowHideResult> displayCompletion, Action<PlacementInteractionState> closingCompletion = null)
        {
                // Unlike LoadContent, displaying before initialization throws, so callers have to
                // check IsInitialized first.
                if (!_moPubWrapper.MoPubIsInitialized())
                {
                        throw new Exception("Should not call DisplayContent before mopub is initialized, call IsSdkInitialized before");
                }

                _moPubWrapper.DisplayContent(type, placementName, displayCompletion, closingCompletion);
        }

        public bool IsInitialized()
        {
                return _moPubWrapper.MoPubIsInitialized();
        }

        public void RegisterToInitialization(Action onInitialization)
        {
                // Handlers are attached to the wrapper's OnInitializedEvent and removed again by
                // the matching Unregister call with the same delegate.
                _moPubWrapper.OnInitializedEvent += onInitialization;
        }

        public void UnregisterToInitialization(Action onInitialization)
        {
                _moPubWrapper.OnInitializedEvent -= onInitialization;
        }
    }
}
