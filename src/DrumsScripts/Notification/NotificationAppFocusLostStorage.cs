/*
 * Keeps two flags, focus lost before and after onboarding ended, each with a query and a setter
 * but no reset.
 */
namespace DrumsScripts.Notification
{
    public interface NotificationAppFocusLostStorage
    {
        bool HasAppLostFocusOnceBeforeOnBoardingEnd();

        void MarkAppFocusLostBeforeOnBoardingEnd();

        bool HasAppLostFocusOnceAfterOnBoardingEnd();

        void MarkAppFocusLostAfterOnBoardingEnd();
    }
}
