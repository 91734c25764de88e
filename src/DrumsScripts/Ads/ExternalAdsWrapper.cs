/*
 * Matches the add-on ad contract signature for signature, but names its readiness check
 * IsSdkInitialized. Neither interface derives from the other, so an object of one type cannot be
 * used as the other.
 */
using System;
using BRAROTIA.Ads;

namespace DrumsScripts.Ads
{
    public interface ExternalAdsWrapper
    {
        void LoadContent(PlacementType type, string placementName, Action<PlacementLoadingState> loadingResult,
            bool displayWhenReady = false);

        void DisplayContent(PlacementType type, string placementName, Action<PlacementShowHideResult> displayCompletion, Action<PlacementInteractionState> closingCompletion = null);

        bool IsSdkInitialized();

        void RegisterToInitialization(Action onInitialization);

        void UnregisterToInitialization(Action onInitialization);
    }
}
