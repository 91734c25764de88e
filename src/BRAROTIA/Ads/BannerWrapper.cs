/*
 * Drives MoPub banners by placement name. Initialize loads the banner plugins for the banner
 * placements and clears the state. RegisterToMoPubEvents attaches load, fail and click callbacks
 * that look up the placement by ad unit id and update its state. LoadContent creates the banner
 * hidden at bottom centre, DisplayContent makes it visible, HideContent hides it, and
 * ReloadContent destroys it and loads it again. Initialize has to come first, because every lookup
 * goes through the _placementsContainer it assigns.
 */
using System;
using System.Collections.Generic;

namespace BRAROTIA.Ads {

// Provider specific Wrapper, this class handle all action relative to the banner format.
// A banner is created hidden when loaded, shown by DisplayContent and hidden again by HideContent.
    public class BannerWrapper : PlacementTypeWrapper {
        /// <summary>
        /// Raised by SetBannerDisplayState with the new state and the current BannerHeight.
        /// </summary>
        public event BannerDisplayStateDidChange BannerDisplayStateDidChangeEvent;

        public PlacementDisplayState BannerDisplayState { get; private set; }
        /// <summary>
        /// Holds the height from the latest OnAdLoadedEvent of any banner placement. It is one
        /// shared value that Initialize resets to 0.
        /// </summary>
        public float BannerHeight { get; private set; }

        // current loading attempt
        private string _lastRequestedPlacementName;

        // current displayed placement
        private string _lastDisplayedPlacementName;

        // external wrapper
        private BRAROTIAMoPubWrapper _parentWrapper;

        #region PlacementTypeWrapper interface

        public override void Initialize(List<Placement> placements, BRAROTIAMoPubApplicationPlacementContainer placementsContainer, BRAROTIAMoPubWrapper parentWrapper) {
            _placementsContainer = placementsContainer;
            _parentWrapper = parentWrapper;

            // Only the ids of banner-type placements in the given list are passed to the plugin
            // loader.
            MoPubAndroid.LoadBannerPluginsForAdUnits(BRAROTIAMoPubApplicationPlacementContainer.GetPlacementIdsForTypeFromList(PlacementType.Banner, placements));

            _lastRequestedPlacementName = null;
            _lastDisplayedPlacementName = null;
            BannerDisplayState = PlacementDisplayState.NotDisplayed;
            BannerHeight = 0;
        }

        // MoPub events handling for banner wrapper
        public override void RegisterToMoPubEvents() {
            // These are anonymous delegates, so they cannot be removed later. Each call of this
            // method adds another set of handlers.
            MoPubManager.OnAdLoadedEvent +=
                delegate(string id, float height) {
                    // GetPlacement throws when MoPub reports an id that no placement has, so the
                    // exception is raised inside the MoPub callback.
                    Placement placement = GetPlacement(id);
                    BannerHeight = height;
                    placement.LoadingState = PlacementLoadingState.Loaded;
                    placement.NotifyLoadingCompleted();
                };
            MoPubManager.OnAdFailedEvent +=
                delegate(string adUnitId, string errorMessage) {
                    Placement placement = GetPlacement(adUnitId);
                    placement.LoadingState = PlacementLoadingState.Failure;
                    placement.NotifyLoadingCompleted();
                    // The failure is first reported to the stored completion action, and only then
                    // is the placement prepared for a new load.
                    placement.PrepareForNewLoading();
                };
            MoPubManager.OnAdClickedEvent +=
                delegate(string id) {
                    GetPlacement(id).InteractionState = PlacementInteractionState.Clicked;
                };
        }

        /// <summary>
        /// Has four cases. An unknown name reports Failure at once. If the placement is already
        /// Loading, the new callback is stored and gets Loading now, then the final result later
        /// through NotifyLoadingCompleted, so one callback can run twice. If it is Loaded, the
        /// callback gets Loaded at once. Any other state, such as Failure, starts a new request and
        /// records the name.
        /// </summary>
        public override void LoadContent(string placementName, Action<PlacementLoadingState> loadingResult) {
            Placement placement = _placementsContainer.GetPlacementWithName(placementName);
            if (placement == null) {
                loadingResult(PlacementLoadingState.Failure);
            } else if (placement.LoadingState == PlacementLoadingState.Loading) {
                placement.SetLoadingCompletionAction(loadingResult);
                loadingResult(PlacementLoadingState.Loading);
            } else if (placement.LoadingState == PlacementLoadingState.Loaded) {
                loadingResult(PlacementLoadingState.Loaded);
            } else {
                placement.LoadingState = PlacementLoadingState.Loading;
                placement.SetLoadingCompletionAction(loadingResult);
                _lastRequestedPlacementName = placementName;

                // The ad request event is sent to the parent wrapper before the native create
                // call.
                _parentWrapper.OnAdRequestNativeEventTriggered(PlacementType.Banner, BRAROTIAAdService.AdServiceNameMopub, placement.GetPlacementId());

                // The banner is created and hidden straight away, so loading never puts it on
                // screen. Only DisplayContent makes it visible.
                MoPubAndroid.CreateBanner(placement.GetPlacementId(), MoPubBase.AdPosition.BottomCenter);
                MoPubAndroid.ShowBanner(placement.GetPlacementId(), false);
            }
        }

        /// <summary>
        /// Refuses any placement that is not Loaded. On success displayCompletion is not called
        /// here; it is only stored on the placement, together with closingCompletion.
        /// </summary>
        public override void DisplayContent(string placementName, Action<PlacementShowHideResult> displayCompletion, Action<PlacementInteractionState> closingCompletion = null) {
            Placement placement = _placementsContainer.GetPlacementWithName(placementName);
            if (placement == null || placement.LoadingState != PlacementLoadingState.Loaded) {
                displayCompletion(PlacementShowHideResult.ShowHideFailed);
                return;
            }
            placement.SetDisplayCompletionAction(displayCompletion);
            placement.SetClosingCompletionAction(closingCompletion);
            _lastDisplayedPlacementName = placementName;

            _parentWrapper.OnAdDisplayNativeEventTriggered(PlacementType.Banner, BRAROTIAAdService.AdServiceNameMopub, placement.GetPlacementId());

            // No banner shown callback is registered, so this method sets the display state and
            // notifies listeners itself, right after the show call.
            MoPubAndroid.ShowBanner(placement.GetPlacementId(), true);
            placement.DisplayState = PlacementDisplayState.Displayed;
            placement.NotifyDisplayStateDidChange();
            SetBannerDisplayState(PlacementDisplayState.Displayed);
        }

        public override string GetLastRequestedPlacementName() {
            return _lastRequestedPlacementName;
        }

        public override string GetLastDisplayedPlacementName() {
            return _lastDisplayedPlacementName;
        }

        #endregion

        /// <summary>
        /// Does nothing unless the placement is currently Displayed. It hides the native banner and
        /// resets the placement for its next display.
        /// </summary>
        public void HideContent(string placementName) {
            Placement placement = _placementsContainer.GetPlacementWithName(placementName);
            if (placement == null || placement.DisplayState != PlacementDisplayState.Displayed) {
                return;
            }
            MoPubAndroid.ShowBanner(placement.GetPlacementId(), false);
            placement.DisplayState = PlacementDisplayState.NotDisplayed;
            placement.NotifyDisplayStateDidChange();
            placement.PrepareForNewDisplay();
            SetBannerDisplayState(PlacementDisplayState.NotDisplayed);
        }

        // Drops the current banner and loads a new one
        public void ReloadContent(string placementName, Action<PlacementLoadingState> loadingResult) {
            Placement placement = _placementsContainer.GetPlacementWithName(placementName);
            // An unknown name reports Failure without destroying any banner.
            if (placement == null) {
                loadingResult(PlacementLoadingState.Failure);
                return;
            }
            // Hiding first resets the display state and raises the state change event before the
            // native banner is destroyed.
            HideContent(placementName);
            MoPubAndroid.DestroyBanner(placement.GetPlacementId());
            placement.PrepareForNewLoading();
            LoadContent(placementName, loadingResult);
        }

        private void SetBannerDisplayState(PlacementDisplayState displayState) {
            BannerDisplayState = displayState;
            if (BannerDisplayStateDidChangeEvent != null) {
                BannerDisplayStateDidChangeEvent(displayState, BannerHeight);
            }
        }

        /// <summary>
        /// Throws instead of returning null, so every caller can use the result directly.
        /// </summary>
        private Placement GetPlacement(string id) {
            Placement placement = _placementsContainer.GetPlacementWithId(id);
            if (placement == null) {
                throw new Exception("[MoPubWrapper][Banner] placement not found");
            }
            return placement;
        }
    }

}
