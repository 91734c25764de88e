/*
 * View side of the onboarding carousel: a controller starts it with an in-app identifier, steps
 * through and extends its pages, picks how slides render and fills in purchase text.
 */
namespace DrumsScripts.OnBoarding
{
    public interface OnBoardingView
    {
        void StartOnBoardingWithSlideInfos(string inAppToDisplay);

        void Leave();

        void TransitionToNextPage();

        void AddFourthPage();
        
        void AddFreePremiumVersionPage();
   
        void UpdateDescriptionPage(int pageIndex);   

        void SetSlideDisplayType(OnBoardingSlideContentType contentType);
        
        void Show();

        void DisplayInAppInfos(string title, string subtitle);
    }
}
