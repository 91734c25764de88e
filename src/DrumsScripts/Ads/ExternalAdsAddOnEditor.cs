/*
 * Stands in for the ad add-on without any SDK: every load reports Loaded, every display reports
 * success, and initialization always counts as done.
 */
using System;
using BRAROTIA.Ads;

namespace DrumsScripts.Ads
{
    public class ExternalAdsAddOnEditor : ExternalAdsAddOn
    {
        public void LoadContent(PlacementType type, string placementName, Action<PlacementLoadingState> loadingResult, bool displayWhenReady = false)
        {
                loadingResult(PlacementLoadingState.Loaded);
        }

        public void DisplayContent(PlacementType type, string placementName, Action<PlacementShowHideResult> displayCompletion, Action<PlacementInteractionState> closingCompletion = null)
        {
                displayCompletion(PlacementShowHideResult.ShowHideSucceeded);
                // Only reward videos get a closing callback, always with Rewarded; other placement
                // types never call closingCompletion.
                if (type == PlacementType.RewardVideo && closingCompletion != null)
                {
                        closingCompletion(PlacementInteractionState.Rewarded);
                }
        }

        public bool IsInitialized()
        {
                return true;
        }

        public void RegisterToInitialization(Action onInitialization)
        {
                // IsInitialized is always true, so the handler runs immediately and nothing is
                // stored, which leaves Unregister with nothing to undo.
                onInitialization();
        }

        public void UnregisterToInitialization(Action onInitialization)
        {
        }
    }
}
