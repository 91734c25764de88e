/*
 * Asset type for banner placements; its only behaviour is reporting Banner as its placement type.
 */
namespace BRAROTIA.Ads {

    using UnityEngine;

// Banner placeholder
    [CreateAssetMenu(menuName = "BRAROTIA/MoPub/Banner Placement (only one per project for now)")]
    public class BRAROTIAMoPubPlacement_Banner : Placement {

        public override PlacementType GetPlacementType() {
            return PlacementType.Banner;
        }

    }

}
