/*
 * Loads and displays ad placements chosen by type and name, reports each outcome through
 * callbacks, and lets callers subscribe to initialization.
 */
using System;
using BRAROTIA.Ads;

namespace DrumsScripts.Ads
{
    public interface ExternalAdsAddOn
    {
        /// <summary>
        /// Through this interface displayWhenReady defaults to false.
        /// </summary>
        void LoadContent(PlacementType type, string placementName, Action<PlacementLoadingState> loadingResult,
            bool displayWhenReady = false);

        /// <summary>
        /// Takes one callback for the show/hide result and an optional one, defaulting to null, for
        /// the state at close.
        /// </summary>
        void DisplayContent(PlacementType type, string placementName, Action<PlacementShowHideResult> displayCompletion, Action<PlacementInteractionState> closingCompletion = null);

        bool IsInitialized();

        void RegisterToInitialization(Action onInitialization);
        
        void UnregisterToInitialization(Action onInitialization);
    }
}
