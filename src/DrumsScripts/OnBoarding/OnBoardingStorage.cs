/*
 * Persistence for onboarding: two flags read separately but written together in one call.
 */
namespace DrumsScripts.OnBoarding
{
    public interface OnBoardingStorage
    {
        bool ReadOnBoardingCompletion();

        bool ReadOnBoardingSeen4thSlide();

        void WriteOnBoardingCompletion(bool seen4thSlide, bool completed);
    }
}
