/*
 * Reports onboarding completion and whether the fourth slide was seen; one call records both.
 */
namespace DrumsScripts.OnBoarding
{
    public interface OnBoardingManager
    {
        bool HasCompletedOnBoarding();

        bool HasSeenOnBoarding4thSlide();

        void MarkOnBoardingAsCompleted(bool seen4thSlide, bool completion);
    }
}
