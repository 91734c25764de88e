/*
 * Builds the ad objects from the shared wrapper, player manager and consent dialog passed to its
 * constructor. ProvideExternalAdsWrapper pairs a new ExternalAdsWrapperImpl with a new device
 * add-on on every call.
 */
using DrumsScripts.Audio;
using DrumsScripts.Common;
using BRAROTIA.Ads;

namespace DrumsScripts.Ads
{
    public class ExtranalAdsModule
    {
        private readonly BRAROTIAMoPubWrapper _brarotiaMoPubWrapper;
        private readonly PlayerManager _playerManager;
        private readonly BRAROTIAConsentDialog _consentDialog;

        public ExtranalAdsModule(BRAROTIAMoPubWrapper brarotiaMoPubWrapper, PlayerManager playerManager, BRAROTIAConsentDialog consentDialog)
        {
                Precondition.CheckNotNull(brarotiaMoPubWrapper);
                Precondition.CheckNotNull(playerManager);
                Precondition.CheckNotNull(consentDialog);
                _brarotiaMoPubWrapper = brarotiaMoPubWrapper;
                _playerManager = playerManager;
                _consentDialog = consentDialog;
        }

        public ExternalAdsWrapper ProvideExternalAdsWrapper()
        {
                ExternalAdsAddOn externalAdsAddOn = ProvideExternalAdsAddOn();
                return new ExternalAdsWrapperImpl(externalAdsAddOn, _playerManager);
        }

        private ExternalAdsAddOn ProvideExternalAdsAddOn()
        {
                return new ExternalAdsAddOnDevice(_brarotiaMoPubWrapper);
        }

        /// <summary>
        /// Each call creates a new consent wrapper, and each one subscribes to the dialog's accept
        /// and decline events in its constructor.
        /// </summary>
        public ExternalAdsConsentWrapper ProvideExternalAdsConsentWrapper()
        {
                return new ExternalAdsConsentWrapperImpl(_brarotiaMoPubWrapper, _consentDialog);
        }
    }
}
