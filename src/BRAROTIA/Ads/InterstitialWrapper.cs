/*
 * Drives MoPub interstitials by placement name. Initialize loads the interstitial plugins for the
 * interstitial placements. LoadContent requests an ad, and DisplayContent shows it and at once
 * prepares the placement for a new load. Unlike banners, the display state is set only by MoPub's
 * shown and dismissed callbacks, which RegisterToMoPubEvents attaches along with the load, fail,
 * expire and click callbacks. Initialize has to run before the other methods, because it assigns
 * _placementsContainer.
 */
using System;
using System.Collections.Generic;

namespace BRAROTIA.Ads {

// Provider specific Wrapper, this class handle all action relative to the interstitial format
    public class InterstitialWrapper : PlacementTypeWrapper {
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

            MoPubAndroid.LoadInterstitialPluginsForAdUnits(BRAROTIAMoPubApplicationPlacementContainer.GetPlacementIdsForTypeFromList(PlacementType.Interstitial, placements));

            _lastRequestedPlacementName = null;
            _lastDisplayedPlacementName = null;
        }

        // MoPub events handling for interstitial wrapper
        public override void RegisterToMoPubEvents() {
            // Each call of this method adds another set of these anonymous handlers, and they
            // cannot be removed.
            MoPubManager.OnInterstitialLoadedEvent +=
                delegate(string id) {
                    Placement placement = GetPlacement(id);
                    placement.LoadingState = PlacementLoadingState.Loaded;
                    placement.NotifyLoadingCompleted();
                };
            MoPubManager.OnInterstitialFailedEvent +=
                delegate(string adUnitId, string errorMessage) {
                    Placement placement = GetPlacement(adUnitId);
                    placement.LoadingState = PlacementLoadingState.Failure;
                    placement.NotifyLoadingCompleted();
                    placement.PrepareForNewLoading();
                };
            MoPubManager.OnInterstitialExpiredEvent +=
                delegate(string id) {
                    // Expired is not Loaded, so DisplayContent refuses the placement, and
                    // LoadContent falls to its last branch and requests a new ad.
                    GetPlacement(id).LoadingState = PlacementLoadingState.Expired;
                };
            // BRAROTIAMoPubEventWaiter also listens to this event, so both that handler and this
            // one run for each shown interstitial.
            MoPubManager.OnInterstitialShownEvent +=
                delegate(string id) {
                    Placement placement = GetPlacement(id);
                    placement.DisplayState = PlacementDisplayState.Displayed;
                    placement.NotifyDisplayStateDidChange();
                };
            MoPubManager.OnInterstitialClickedEvent +=
                delegate(string id) {
                    GetPlacement(id).InteractionState = PlacementInteractionState.Clicked;
                };
            MoPubManager.OnInterstitialDismissedEvent +=
                delegate(string id) {
                    Placement placement = GetPlacement(id);
                    placement.DisplayState = PlacementDisplayState.NotDisplayed;
                    placement.NotifyDisplayStateDidChange();
                    // After a dismiss, the placement is reset for its next display, once listeners
                    // have seen NotDisplayed.
                    placement.PrepareForNewDisplay();
                };
        }

        /// <summary>
        /// Same four cases as the banner version. An unknown name gives Failure, Loading stores the
        /// callback and answers Loading at once, Loaded answers Loaded, and any other state,
        /// including Expired, sends a new request.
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

                _parentWrapper.OnAdRequestNativeEventTriggered(PlacementType.Interstitial, BRAROTIAAdService.AdServiceNameMopub, placement.GetPlacementId());

                MoPubAndroid.RequestInterstitialAd(placement.GetPlacementId());
            }
        }

        /// <summary>
        /// Only a Loaded placement is shown. On success both completion actions are stored on the
        /// placement, not called here.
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

            _parentWrapper.OnAdDisplayNativeEventTriggered(PlacementType.Interstitial, BRAROTIAAdService.AdServiceNameMopub, placement.GetPlacementId());

            MoPubAndroid.ShowInterstitialAd(placement.GetPlacementId());
            // The load state is reset right after the show call, while the display state changes
            // arrive later through the shown and dismissed callbacks.
            placement.PrepareForNewLoading();
        }

        public override string GetLastRequestedPlacementName() {
            return _lastRequestedPlacementName;
        }

        public override string GetLastDisplayedPlacementName() {
            return _lastDisplayedPlacementName;
        }

        #endregion

        /// <summary>
        /// Throws for an id that no placement has, so a MoPub callback for an unknown ad unit fails
        /// inside its handler.
        /// </summary>
        private Placement GetPlacement(string id) {
            Placement placement = _placementsContainer.GetPlacementWithId(id);
            if (placement == null) {
                throw new Exception("[MoPubWrapper][Interstitial] placement not found");
            }
            return placement;
        }
    }

}
