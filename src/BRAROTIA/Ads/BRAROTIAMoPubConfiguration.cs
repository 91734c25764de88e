namespace BRAROTIA.Ads {

    using UnityEngine;

// Which ad formats the wrapper enables
    [CreateAssetMenu(menuName = "BRAROTIA/MoPub/Configuration")]
    public class BRAROTIAMoPubConfiguration : ScriptableObject {
        public bool Interstitials;
        public bool Banners;
        public bool RewardedVideos;
    }

}
