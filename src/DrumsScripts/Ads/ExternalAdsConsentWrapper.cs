/*
 * Decides whether a consent dialog is needed, shows it, and raises an event when it finishes.
 */
using System;

namespace DrumsScripts.Ads
{
    public interface ExternalAdsConsentWrapper
    {
        event Action OnConsentDialogFinnished;

        bool ShouldShowConsentDialog();

        void ShowConsentDialog();
    }
}
