/*
 * Asset type for reward video placements, which reports RewardVideo as its placement type.
 */
namespace BRAROTIA.Ads {

    using UnityEngine;

// RewardVideo placeholder
    [CreateAssetMenu(menuName = "BRAROTIA/MoPub/Reward Video Placement")]
    public class BRAROTIAMoPubPlacement_RewardVideo : Placement {

        public override PlacementType GetPlacementType() {
            return PlacementType.RewardVideo;
        }

    }

}
