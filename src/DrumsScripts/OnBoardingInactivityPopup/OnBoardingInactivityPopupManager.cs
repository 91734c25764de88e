/*
 * Starts and stops an idle timer for onboarding, and raises an event when its popup shows.
 */
using System;

namespace DrumsScripts.OnBoardingInactivityPopup
{
    public interface OnBoardingInactivityPopupManager
    {
        event Action OnInactivityPopupDisplayed;
        void StartTimer();

        void StopTimer();
    }
}
