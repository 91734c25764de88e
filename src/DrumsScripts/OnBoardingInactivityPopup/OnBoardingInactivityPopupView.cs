/*
 * Lets a controller dismiss the inactivity popup screen.
 */
namespace DrumsScripts.OnBoardingInactivityPopup
{
    public interface OnBoardingInactivityPopupView
    {
        void HideScreen();
    }
}
