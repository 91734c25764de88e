/*
 * Slide positions start at 1, so each member's int value equals the slide's ordinal.
 */
namespace DrumsScripts.OnBoarding
{
    public enum OnBoardingSlideNumber
    {
        one = 1,
        two = 2,
        three = 3,
        four = 4
    };
}
