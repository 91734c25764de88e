/*
 * Sets store content visibility and the price and trial-time strings, offers two hide calls
 * (PostHide takes a float duration), and reports visibility.
 */
using static DrumsScripts.Screen.ScreenBehaviour;

namespace DrumsScripts.InHouseAds
{
    public interface InHouseAdsView
    {
        void SetStoreContentVisibility(bool visibility);
        void SetStorePrice(string price);
        void SetStoreTrialTime(string trialTime);
        void HideScreen();
        void PostHide(float duration);
        Visibility GetScreenVisibility();
    }
}
