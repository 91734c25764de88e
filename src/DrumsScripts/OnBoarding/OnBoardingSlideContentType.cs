/*
 * Kinds of content a carousel slide can show, as passed to OnBoardingView.SetSlideDisplayType.
 */
namespace DrumsScripts.OnBoarding
{
    public enum OnBoardingSlideContentType
    {
        DefaultImage,
        ImageVariation,
        Video,
        ImageVariation2
    }
}
