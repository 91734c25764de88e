/*
 * Drives reward video ads for the parent wrapper by registering ad units with MoPub, turning its
 * rewarded video callbacks into state changes on the matching Placement, and serving load and show
 * requests by placement name. Events found by ad unit id and requests found by name meet on the
 * same Placement, which holds the states and the caller's callbacks. Each load starts a polling
 * coroutine that fails it after loadingTimeout seconds. Showing resets the loading state, so every
 * show needs a new load.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace BRAROTIA.Ads {

// Provider specific Wrapper, this class handle all action relative to the reward video format
    public class RewardVideoWrapper : PlacementTypeWrapper {
        // current loading attempt
        private string _lastRequestedPlacementName;

        // current displayed placement
        private string _lastDisplayedPlacementName;

        // external wrapper
        private BRAROTIAMoPubWrapper _parentWrapper;

        // Loading timeout
        public MonoBehaviour coroutineLauncher;
        /// <summary>
        /// Seconds a request may stay in Loading; the parent can change it through its
        /// rewardVideoLoadingTimeout setter.
        /// </summary>
        public float loadingTimeout = 10;

        #region PlacementTypeWrapper interface

        // Initialize all objects and variables
        public override void Initialize(List<Placement> placements, BRAROTIAMoPubApplicationPlacementContainer placementsContainer, BRAROTIAMoPubWrapper parentWrapper) {
            _placementsContainer = placementsContainer;

            _parentWrapper = parentWrapper;

            // Ad unit ids for the RewardVideo type are taken from the given list and handed to
            // MoPub before any request.
            string[] rewardVideoPlacementIds = BRAROTIAMoPubApplicationPlacementContainer.GetPlacementIdsForTypeFromList(PlacementType.RewardVideo, placements);
            MoPubAndroid.LoadRewardedVideoPluginsForAdUnits(rewardVideoPlacementIds);

            _lastRequestedPlacementName = null;
            _lastDisplayedPlacementName = null;
        }

        // MoPub events handling for reward video wrapper
        public override void RegisterToMoPubEvents() {
            // Every handler maps the MoPub ad unit id back to its Placement and throws if none
            // matches. Expiry only marks the state: no callback runs, and the next LoadContent
            // sees Expired and requests a new ad.
            MoPubManager.OnRewardedVideoExpiredEvent +=
                delegate(string id) {
                    Placement placement = _placementsContainer.GetPlacementWithId(id);
                    if (placement == null) {
                        throw new Exception("[MoPubWrapper][RewardVideo] placement not found");
                    }
                    placement.LoadingState = PlacementLoadingState.Expired;
                };
            // A failed load reports Failure to the pending callback, then resets to NotLoaded and
            // drops the callback so a retry starts fresh.
            MoPubManager.OnRewardedVideoFailedEvent +=
                delegate(string adUnitId, string errorMessage) {
                    Placement placement = _placementsContainer.GetPlacementWithId(adUnitId);
                    if (placement == null) {
                        throw new Exception("[MoPubWrapper][RewardVideo] placement not found");
                    }
                    placement.LoadingState = PlacementLoadingState.Failure;
                    placement.NotifyLoadingCompleted();
                    placement.PrepareForNewLoading();
                };
            // A loaded ad keeps its Loaded state and callback; only the PrepareForNewLoading in
            // DisplayContent clears them.
            MoPubManager.OnRewardedVideoLoadedEvent +=
                delegate(string id) {
                    Placement placement = _placementsContainer.GetPlacementWithId(id);
                    if (placement == null) {
                        throw new Exception("[MoPubWrapper][RewardVideo] placement not found");
                    }
                    placement.LoadingState = PlacementLoadingState.Loaded;
                    placement.NotifyLoadingCompleted();
                };
            // A failed show is reported as a close: the closing callback gets the current
            // interaction state, then display state and callbacks are reset.
            MoPubManager.OnRewardedVideoFailedToPlayEvent +=
                delegate(string adUnitId, string errorMessage) {
                    Placement placement = _placementsContainer.GetPlacementWithId(adUnitId);
                    if (placement == null) {
                        throw new Exception("[MoPubWrapper][RewardVideo] placement not found");
                    }
                    placement.DisplayState = PlacementDisplayState.NotDisplayed;
                    placement.NotifyDisplayStateDidChange();
                    placement.PrepareForNewDisplay();
                };
            // Only records the reward; the caller learns of it when the closed event passes
            // InteractionState to the closing callback.
            MoPubManager.OnRewardedVideoReceivedRewardEvent +=
                delegate(string adUnitId, string label, float amount) {
                    Placement placement = _placementsContainer.GetPlacementWithId(adUnitId);
                    if (placement == null) {
                        throw new Exception("[MoPubWrapper][RewardVideo] placement not found");
                    }
                    placement.InteractionState = PlacementInteractionState.Rewarded;
                };
            MoPubManager.OnRewardedVideoShownEvent +=
                delegate(string id) {
                    Placement placement = _placementsContainer.GetPlacementWithId(id);
                    if (placement == null) {
                        throw new Exception("[MoPubWrapper][RewardVideo] placement not found");
                    }
                    placement.DisplayState = PlacementDisplayState.Displayed;
                    placement.NotifyDisplayStateDidChange();
                };
            MoPubManager.OnRewardedVideoClosedEvent +=
                delegate(string id) {
                    Placement placement = _placementsContainer.GetPlacementWithId(id);
                    if (placement == null) {
                        throw new Exception("[MoPubWrapper][RewardVideo] placement not found");
                    }
                    // The closing callback receives Rewarded when the reward event came first,
                    // before PrepareForNewDisplay clears state and callbacks.
                    placement.DisplayState = PlacementDisplayState.NotDisplayed;
                    placement.NotifyDisplayStateDidChange();
                    placement.PrepareForNewDisplay();
                };
        }

        public override void LoadContent(string placementName, Action<PlacementLoadingState> loadingResult) {
            Placement placement = _placementsContainer.GetPlacementWithName(placementName);
            if (placement == null) {
                loadingResult(PlacementLoadingState.Failure);
            } else {
                // A second request during loading replaces the stored callback, so only the latest
                // caller gets the final result; it is told Loading at once.
                if (placement.LoadingState == PlacementLoadingState.Loading) {
                    placement.SetLoadingCompletionAction(loadingResult);
                    loadingResult(PlacementLoadingState.Loading);
                } else if (placement.LoadingState == PlacementLoadingState.Loaded) {
                    loadingResult(PlacementLoadingState.Loaded);
                } else {
                    // Any other state, such as NotLoaded, Failure or Expired, starts a new
                    // request.
                    placement.LoadingState = PlacementLoadingState.Loading;
                    placement.SetLoadingCompletionAction(loadingResult);
                    _lastRequestedPlacementName = placementName;

                    // The request event goes out after _lastRequestedPlacementName is set, because
                    // the parent reads that name when building the event.
                    _parentWrapper.OnAdRequestNativeEventTriggered(PlacementType.RewardVideo, BRAROTIAAdService.AdServiceNameMopub, placement.GetPlacementId());

                    MoPubAndroid.RequestRewardedVideo(placement.GetPlacementId());
                    // coroutineLauncher must be set before loading; the parent assigns itself when
                    // it creates this wrapper.
                    coroutineLauncher.StartCoroutine(loadingTimeoutRoutine(placement));
                }
            }
        }

        private System.Collections.IEnumerator loadingTimeoutRoutine(Placement placement) {
            float timer = 0.0f;
            float tick = 0.5f;

            while (true) {
                yield return new WaitForSeconds(tick);

                timer += tick;

                // With loadingTimeout 10 and 0.5 s ticks, timer is 10.0 after 20 ticks, which is
                // not above 10, so failure fires on tick 21, about 10.5 s after the request.
                if (placement.LoadingState == PlacementLoadingState.Loading && timer > loadingTimeout) {
                    placement.LoadingState = PlacementLoadingState.Failure;
                    placement.NotifyLoadingCompleted();
                    placement.PrepareForNewLoading();
                    yield break;
                }

                // Once any event moves the state out of Loading, the routine ends at its next
                // tick.
                if (placement.LoadingState != PlacementLoadingState.Loading) {
                    yield break;
                }
            }
        }

        public override void DisplayContent(string placementName, Action<PlacementShowHideResult> displayCompletion, Action<PlacementInteractionState> closingCompletion = null) {
            Placement placement = _placementsContainer.GetPlacementWithName(placementName);
            if (placement == null) {
                displayCompletion(PlacementShowHideResult.ShowHideFailed);
            } else {
                // Only a Loaded placement can be shown; otherwise displayCompletion gets
                // ShowHideFailed and closingCompletion is never called.
                if (placement.LoadingState == PlacementLoadingState.Loaded) {
                    placement.SetDisplayCompletionAction(displayCompletion);
                    placement.SetClosingCompletionAction(closingCompletion);
                    _lastDisplayedPlacementName = placementName;

                    _parentWrapper.OnAdDisplayNativeEventTriggered(PlacementType.RewardVideo, BRAROTIAAdService.AdServiceNameMopub, placement.GetPlacementId());

                    MoPubAndroid.ShowRewardedVideo(placement.GetPlacementId());
                    // Resetting right after the show call sets LoadingState to NotLoaded, so a
                    // second DisplayContent fails and the next LoadContent requests a fresh ad.
                    placement.PrepareForNewLoading();
                } else {
                    displayCompletion(PlacementShowHideResult.ShowHideFailed);
                }
            }
        }

        public override string GetLastRequestedPlacementName() {
            return _lastRequestedPlacementName;
        }

        public override string GetLastDisplayedPlacementName() {
            return _lastDisplayedPlacementName;
        }

        #endregion

    }

}
