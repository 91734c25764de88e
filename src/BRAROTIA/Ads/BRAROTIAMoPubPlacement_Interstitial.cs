/*
 * Asset type for interstitial placements; it differs from the other placement assets only in the
 * type it reports.
 */
namespace BRAROTIA.Ads {

    using UnityEngine;

// Interstitial placeholder
    [CreateAssetMenu(menuName = "BRAROTIA/MoPub/Interstitial Placement")]
    public class BRAROTIAMoPubPlacement_Interstitial : Placement {

        public override PlacementType GetPlacementType() {
            return PlacementType.Interstitial;
        }

    }

}
