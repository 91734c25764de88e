/*
 * Exposes the consent flow: the wrapper decides whether the dialog is needed, the dialog is shown
 * with that wrapper, and both the accept and the decline button lead to one
 * OnConsentDialogFinnished event.
 */
using System;
using DrumsScripts.Common;
using BRAROTIA.Ads;

namespace DrumsScripts.Ads
{
    public class ExternalAdsConsentWrapperImpl : ExternalAdsConsentWrapper
    {
        public event Action OnConsentDialogFinnished;

        private readonly BRAROTIAMoPubWrapper _moPubWrapper;
        private readonly BRAROTIAConsentDialog _consentDialog;

        public ExternalAdsConsentWrapperImpl(BRAROTIAMoPubWrapper moPubWrapper, BRAROTIAConsentDialog consentDialog)
        {
                Precondition.CheckNotNull(moPubWrapper);
                Precondition.CheckNotNull(consentDialog);
                _moPubWrapper = moPubWrapper;
                _consentDialog = consentDialog;

                // Both events share one handler, so subscribers learn that the dialog ended but
                // not which answer was chosen. Each instance makes these subscriptions once, here.
                _consentDialog.OnAcceptedClickedEvent += OnResponseDialogEvent;
                _consentDialog.OnDeclineClickedEvent += OnResponseDialogEvent;
        }

        public bool ShouldShowConsentDialog()
        {
                return _moPubWrapper.ShouldShowConsentDialog();
        }

        public void ShowConsentDialog()
        {
                _consentDialog.Show(_moPubWrapper);
        }

        private void OnResponseDialogEvent()
        {
                if (OnConsentDialogFinnished != null)
                {
                        OnConsentDialogFinnished();
                }
        }
    }
}
