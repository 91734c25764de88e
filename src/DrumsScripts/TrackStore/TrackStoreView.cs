/*
 * Purchase screen for a single track: title and style, trial and price text, a restore toggle,
 * terms for each platform and a visibility query, mirroring StoreView.
 */
using ScreenBehaviour = DrumsScripts.Screen.ScreenBehaviour;

namespace DrumsScripts.TrackStore
{
    public interface TrackStoreView
    {
        void HideScreen();

        void SetSubscriptionText(string trialText, string subscriptionPrice);

        void SetTrackInfos(string trackTitle, string trackStyle);

        void SetRestoreVisibility(bool visible);

        void SetAndroidTosVisibility(bool visible);

        void SetIosTosVisibility(bool visible);

        void SetIosTosText(string text);

        void SetAndroidTosText(string text);

        ScreenBehaviour.Visibility GetScreenVisibility();
    }
}
