/*
 * Declares the banner display-state callback, which also passes the banner height, and a constant
 * naming an ad service.
 */
using JetBrains.Annotations;

namespace BRAROTIA.Ads
{
    public delegate void BannerDisplayStateDidChange(PlacementDisplayState newDisplayState, float bannerHeight);

    public static class BRAROTIAAdService
    {
        public const string AdServiceNameMopub = "mopub";

    }
}
