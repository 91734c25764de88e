/*
 * Runs one reward-video request at a time, for either a sheet or a sample pack. RequestReward
 * stores the target and its callback, then asks the ads wrapper to load the placement. The loading
 * callback either displays the video or reports failure. The completion callback reports success
 * only when the user was rewarded. SendResult calls the stored callback once and clears the
 * pending state. A new request overwrites any pending one, and after each completion another video
 * is preloaded.
 */
using System;
using DrumsScripts.Ads;
using DrumsScripts.Sample;
using DrumsScripts.Sheet;
using Ionic.Zip;
using UnityEngine;

namespace DrumsScripts.Reward
{
    public class RewardManagerImpl : RewardManager
    {
        private const string RewardVideo = "DrumsBrarotiaRewardVideoPlacement";

        private readonly ExternalAdsWrapper _externalAdsWrapper;

        private Sheet.Sheet _sheetToUnlock;
        private Action<Sheet.Sheet, bool> _requestAdResultActionForSheet;

        private SamplePackId _samplePackToUnlock;
        private Action<SamplePackId, bool> _requestAdResultActionForSamplePack;

        public RewardManagerImpl(ExternalAdsWrapper externalAdsWrapper)
        {
            _externalAdsWrapper = externalAdsWrapper;
        }

        public void RequestReward(Sheet.Sheet sheet, Action<Sheet.Sheet, bool> result)
        {
            _sheetToUnlock = sheet;
            _requestAdResultActionForSheet = result;
            // Only the sheet fields are set here. Any sample pack left over is harmless, because
            // SendResult checks the sheet first.
            _externalAdsWrapper.LoadContent(BRAROTIA.Ads.PlacementType.RewardVideo, RewardVideo, OnLoaded, false);
        }

        public void RequestReward(SamplePackId samplePackId, Action<SamplePackId, bool> result)
        {
            // Clears any previous sheet so that SendResult reaches the sample-pack branch.
            _sheetToUnlock = null;
            _samplePackToUnlock = samplePackId;
            _requestAdResultActionForSamplePack = result;
            _externalAdsWrapper.LoadContent(BRAROTIA.Ads.PlacementType.RewardVideo, RewardVideo, OnLoaded, false);
        }

        private void OnLoaded(BRAROTIA.Ads.PlacementLoadingState placementLoadingState)
        {
            switch (placementLoadingState)
            {
                case BRAROTIA.Ads.PlacementLoadingState.Loaded:
                    _externalAdsWrapper.DisplayContent(BRAROTIA.Ads.PlacementType.RewardVideo, RewardVideo, OnDisplayed,
                        OnComplete);
                    break;
                case BRAROTIA.Ads.PlacementLoadingState.NotLoaded:
                case BRAROTIA.Ads.PlacementLoadingState.Failure:
                case BRAROTIA.Ads.PlacementLoadingState.Expired:
                case BRAROTIA.Ads.PlacementLoadingState.SDKNotInitialized:
                    SendResult(false);
                    break;
                // Loading sends no result; the request stays pending until a later loading state
                // arrives.
                case BRAROTIA.Ads.PlacementLoadingState.Loading:
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(placementLoadingState), placementLoadingState, null);
            }
        }

        private void OnDisplayed(BRAROTIA.Ads.PlacementShowHideResult placementShowHideResult)
        {
            switch (placementShowHideResult)
            {
                case BRAROTIA.Ads.PlacementShowHideResult.ShowHideFailed:
                    SendResult(false);
                    break;
                case BRAROTIA.Ads.PlacementShowHideResult.ShowHideSucceeded:
                    // A successful display waits for OnComplete to decide the outcome.
                    return;
                default:
                    throw new ArgumentOutOfRangeException(nameof(placementShowHideResult), placementShowHideResult,
                        null);
            }
        }

        private void OnComplete(BRAROTIA.Ads.PlacementInteractionState placementInteractionState)
        {
            switch (placementInteractionState)
            {
                case BRAROTIA.Ads.PlacementInteractionState.None:
                    SendResult(false);
                    break;
                case BRAROTIA.Ads.PlacementInteractionState.Clicked:
                    // A click sends no result, so the request stays pending, but the next ad is
                    // still preloaded below.
                    break;
                case BRAROTIA.Ads.PlacementInteractionState.Rewarded:
                    SendResult(true);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(placementInteractionState), placementInteractionState,
                        null);
            }

            PreloadNextAd();
        }

        /// <summary>
        /// Dispatches to the sheet callback when a sheet is pending, otherwise to the sample-pack
        /// callback. With neither pending it throws, which also happens if a second result arrives
        /// after the state was cleared.
        /// </summary>
        private void SendResult(bool success)
        {
            if (success)
            {
                if (_sheetToUnlock != null)
                {
                    _requestAdResultActionForSheet(_sheetToUnlock, true);
                }
                else if (_samplePackToUnlock != SamplePackId.Undefined)
                {
                    _requestAdResultActionForSamplePack(_samplePackToUnlock, true);
                }
                else
                {
                    throw new BadStateException(
                        "This method should not be called with null sheetToUnlock or undefined SamplePackToUnlock");
                }
            }
            else
            {
                if (_sheetToUnlock != null)
                {
                    _requestAdResultActionForSheet(_sheetToUnlock, false);
                }
                else if (_samplePackToUnlock != SamplePackId.Undefined)
                {
                    _requestAdResultActionForSamplePack(_samplePackToUnlock, false);
                }
                else
                {
                    throw new BadStateException(
                        "This method should not be called with null sheetToUnlock or undefined SamplePackToUnlock");
                }
            }

            CleanAfterCompletionOrFail();
        }

        /// <summary>
        /// Resets every pending field so that a stale callback cannot be called by a later result.
        /// </summary>
        private void CleanAfterCompletionOrFail()
        {
            _requestAdResultActionForSheet = null;
            _sheetToUnlock = null;

            _samplePackToUnlock = SamplePackId.Undefined;
            _requestAdResultActionForSamplePack = null;
        }

        private void PreloadNextAd()
        {
            // The load result is ignored; this only warms up the placement for the next
            // RequestReward.
            _externalAdsWrapper.LoadContent(BRAROTIA.Ads.PlacementType.RewardVideo, RewardVideo,
                loadingResult => { }, false);
        }
    }
}
