/*
 * Ad placements. InvalidPlacement is 0, so an unset value is invalid.
 */
namespace DrumsScripts.InHouseAds
{
    public enum InHouseAdsPlacement
    {
        InvalidPlacement = 0,
        ExternalInterstitialAd = 1,
        InternalStoreAd = 2
    }
}
