/*
 * Shows in-house ads when the implementation judges it appropriate and returns a bool. Through
 * this interface all three arguments default: Other, Left, ExternalInterstitialAd.
 */
using DrumsScripts.Screen;

namespace DrumsScripts.InHouseAds
{
    public interface InHouseAdsManager
    {
        bool ShowInHouseAdsIfAppropriate(InHouseDisplayFrom inHouseDisplayFrom = InHouseDisplayFrom.Other,
            ScreenTransitionOrientation transitionOrientation = ScreenTransitionOrientation.Left,
            InHouseAdsPlacement inHouseAdsPlacement = InHouseAdsPlacement.ExternalInterstitialAd);
    }
}
