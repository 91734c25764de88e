/*
 * Reads an OnBoardingSlideNumber as its underlying int through IntValue.
 */
namespace DrumsScripts.OnBoarding
{
    public static class IntroCarouselSlideNumberExtension
    {
        public static int IntValue(this OnBoardingSlideNumber number)
        {
            return (int)number;
        }
    }
}
