/*
 * Two fixed name strings that tell the control carousel from its variation.
 */
namespace DrumsScripts.OnBoarding
{
    public static class OnboardingConst
    {
        public const string ControlOnBoarding = "IntroCarousel";
        public const string VariationOnBoarding = "IntroCarouselVariation";
    }
}
