/*
 * Declares the contract each per-format ad wrapper fulfils, plus the mapping from placement type
 * to the label written into ad events. The parent wrapper calls Initialize, then
 * RegisterToMoPubEvents, then LoadContent and DisplayContent by placement name. It reads the last
 * requested and last displayed names when it builds tracking events.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace BRAROTIA.Ads {

// Provider specific Wrapper, this class is an abstract version
    public abstract class PlacementTypeWrapper {
        // Placements handled by the wrapper
        protected BRAROTIAMoPubApplicationPlacementContainer _placementsContainer;

        // Api
        public abstract void Initialize(List<Placement> placements, BRAROTIAMoPubApplicationPlacementContainer placementsContainer, BRAROTIAMoPubWrapper parrentWrapper);
        /// <summary>
        /// The parent calls this once, after Initialize, so handlers can rely on the container
        /// stored there.
        /// </summary>
        public abstract void RegisterToMoPubEvents();

        public abstract void LoadContent(string placementName, Action<PlacementLoadingState> loadingResult);

        public abstract void DisplayContent(string placementName, Action<PlacementShowHideResult> displayCompletion, Action<PlacementInteractionState> closingCompletion = null);

        public abstract string GetLastRequestedPlacementName();
        public abstract string GetLastDisplayedPlacementName();

    }

// Extension methods: to simplify code writing and be easily reusable
    public static class PlacementTypeExtensions {
        // Placements names
        public static string EventStringValue(this PlacementType type) {
            // Unknown values throw rather than return a default, so a new PlacementType needs a
            // case here.
            switch (type) {
                case PlacementType.Banner:
                    return "BANNER";
                case PlacementType.Interstitial:
                    return "INTERSTITIAL";
                case PlacementType.RewardVideo:
                    return "REWARD";
                default:
                    throw new Exception("Unknown PlacementType");
            }
        }
    }

}
