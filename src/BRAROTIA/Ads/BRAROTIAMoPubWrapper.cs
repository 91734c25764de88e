using System;
using System.Collections.Generic;

using UnityEngine;

namespace BRAROTIA.Ads {
    using BRAROTIA.GameEvent;

#if UNITY_EDITOR
    using UnityEditor;

#endif

// Main entry point for accessing the mopub wrapper
    public class BRAROTIAMoPubWrapper : MonoBehaviour {
        // Configuration and placements
        public BRAROTIAMoPubConfiguration Configuration;

        // Placements
        public BRAROTIAMoPubApplicationPlacementContainer PlacementsContainer;

        // Placement type to provider wrappers
        private Dictionary<PlacementType, PlacementTypeWrapper> _enabledPlacementsTypeWrappers;

        // Global instance across unity lifecycle
        private static BRAROTIAMoPubWrapper _instance;

        // Event waiter
        private BRAROTIAMoPubEventWaiter _displayAdsEventWaiter;
        private BRAROTIAMoPubConsentProvider _consentProvider = null;

        public event Action OnInitializedEvent;
        public event BannerDisplayStateDidChange BannerDisplayStateDidChangeEvent;

        public float rewardVideoLoadingTimeout {
            set {
                RewardVideoWrapper rewardWrapper = _enabledPlacementsTypeWrappers.GetValueOrDefault(PlacementType.RewardVideo) as RewardVideoWrapper;
                if (rewardWrapper != null) {
                    rewardWrapper.loadingTimeout = value;
                }
            }
        }

        // Singleton instance method
        public static BRAROTIAMoPubWrapper Instance() {
            if (_instance == null) {
                throw new Exception("No BRAROTIAMoPubWrapper has been attached to a scene.");
            }

            return _instance;
        }

        // Is initialized
        public static bool IsInstanciated() {
            return _instance != null;
        }

        // Init unity instance
        private void Awake() {
            // If there is no instance, initialize it and keep its reference
            if (_instance == null) {
                _instance = this;

                // Initialize all ad providers
                InitializeAdProviders();

                PrepareWrappers();
                Initialize(PlacementsContainer.ApplicationPlacements);

            } else {
                // If instance already exists and it's not this then destroy this
                Destroy(this);
                return;
            }
            // Always call this, so every scene has the Ad system instantiated, as a prefab for example
            DontDestroyOnLoad(this);
        }


        private void InitializeAdProviders() {
            //No other provider : nothing to do
        }

        // Create all placement wrappers according to configuration
        private void PrepareWrappers() {
            // Init dictionaries
            _enabledPlacementsTypeWrappers = new Dictionary<PlacementType, PlacementTypeWrapper>();

            // Interstitials
            if (Configuration.Interstitials) {
                InterstitialWrapper interstitialWrapper = new InterstitialWrapper();
                _enabledPlacementsTypeWrappers.Add(PlacementType.Interstitial, interstitialWrapper);
            }

            // Banner
            if (Configuration.Banners) {
                BannerWrapper bannerWrapper = new BannerWrapper();
                _enabledPlacementsTypeWrappers.Add(PlacementType.Banner, bannerWrapper);
                bannerWrapper.BannerDisplayStateDidChangeEvent += OnBannerDisplayStateDidChange;
            }

            // Rewarded videos
            if (Configuration.RewardedVideos) {
                RewardVideoWrapper rewardWrapper = new RewardVideoWrapper();
                rewardWrapper.coroutineLauncher = this;
                _enabledPlacementsTypeWrappers.Add(PlacementType.RewardVideo, rewardWrapper);
            }
        }

        // Initialize wrapper and its placements
        private void Initialize(List<Placement> placements) {
            _displayAdsEventWaiter = new BRAROTIAMoPubEventWaiter(this);
            _consentProvider = new BRAROTIAMoPubConsentProvider();
            RegisterConsentStatusChangeEvents();

            var config = new MoPubBase.SdkConfiguration {
                AdUnitId = placements[0].GetPlacementId()
            };
            MoPubManager.OnSdkInitializedEvent += OnMopubInitialized;

            MoPubAndroid.InitializeSdk(config);

            foreach (PlacementTypeWrapper wrapper in _enabledPlacementsTypeWrappers.Values) {
                wrapper.Initialize(placements, PlacementsContainer, this);
            }

            RegisterToMoPubEvents();
            foreach (Placement placement in PlacementsContainer.ApplicationPlacements) {
                placement.PrepareForNewLoading();
            }
        }


        public bool ShouldShowConsentDialog() {
            var moPubcurrentConsentStatus = MoPubAndroid.CurrentConsentStatus;

            //If [Do Not Track] is present in the HTTP header of any ad request, 
            //either from an explicit user request or because the user is in the GDPR region, 
            //the Consented state enters Do Not Track mode and personalized ad targeting 
            //is disabled for all ad units.
            //If this button is not displayed, update your UI appropriately.
            // NO MATTER WHAT WE DO. SO WE SERVE NON-PERSONNALIZED ADS
            if (moPubcurrentConsentStatus == MoPubBase.Consent.Status.DoNotTrack) {
                _consentProvider.SaveStatus(false);
                _consentProvider.NotifyUserConsentListeners(UserConsentEvent.ConsentScreenSkippedByMoPub);
                return false;
            }

            //We check user status for the consent. If it exist a previous answer. 
            bool status = _consentProvider.GetStatus();
            if (status) {
                _consentProvider.NotifyUserConsentListeners(UserConsentEvent.ConsentScreenSkippedArleadyAccepted);
                if (moPubcurrentConsentStatus != MoPubBase.Consent.Status.Consented) {
                    MoPubAndroid.PartnerApi.GrantConsent();
                }
                return false;
            }

            //We double check the status of the user
            if (!MoPubAndroid.ShouldShowConsentDialog) {
                _consentProvider.NotifyUserConsentListeners(UserConsentEvent.ConsentScreenSkippedByMoPub);
                return false;
            }
            //ELSE WE ASK THE USER TO HAVE ONE
            _consentProvider.NotifyUserConsentListeners(UserConsentEvent.ConsentScreenDisplayed);
            return true;

        }

        public void GrantConsentGdpr() {
            _consentProvider.SaveStatus(true);
            _consentProvider.NotifyUserConsentListeners(UserConsentEvent.ConsentScreenBtnAcceptClicked);
            MoPubAndroid.PartnerApi.GrantConsent();
        }

        public void RevokeConsentGdpr() {
            _consentProvider.SaveStatus(false);
            _consentProvider.NotifyUserConsentListeners(UserConsentEvent.ConsentScreenBtnDeclineCliked);
            MoPubAndroid.PartnerApi.RevokeConsent();
        }

        public bool MoPubIsInitialized() {
            return MoPubAndroid.IsSdkInitialized;
        }

// Mopub is now initialized
        public void OnMopubInitialized(string infos) {
            if (OnInitializedEvent != null)
                OnInitializedEvent();
        }

        // Subscribe all common mopub events
        private void RegisterToMoPubEvents() {
            foreach (PlacementTypeWrapper wrapper in _enabledPlacementsTypeWrappers.Values) {
                wrapper.RegisterToMoPubEvents();
            }
        }

        public void LoadContent(PlacementType type, string placementName, Action<PlacementLoadingState> loadingResult, bool displayWhenReady = false) {
            CheckPlacementTypeAvailability(type);

            _enabledPlacementsTypeWrappers[type].LoadContent(placementName, displayWhenReady ? state => {
                loadingResult(state);
                if (state == PlacementLoadingState.Loaded) {
                    DisplayContent(type, placementName, result => { });
                }
            } : loadingResult);
        }

        public void DisplayContent(PlacementType type, string placementName, Action<PlacementShowHideResult> displayCompletion, Action<PlacementInteractionState> closingCompletion = null) {
            CheckPlacementTypeAvailability(type);

            _enabledPlacementsTypeWrappers[type].DisplayContent(placementName, displayCompletion, closingCompletion);
        }

        public void HideBanner(string placementName) {
            CheckPlacementTypeAvailability(PlacementType.Banner);
            (_enabledPlacementsTypeWrappers[PlacementType.Banner] as BannerWrapper).HideContent(placementName);
        }

        public void ReloadBanner(string placementName, Action<PlacementLoadingState> loadingResult) {
            CheckPlacementTypeAvailability(PlacementType.Banner);
            (_enabledPlacementsTypeWrappers[PlacementType.Banner] as BannerWrapper).ReloadContent(placementName, loadingResult);
        }

        public void RegisterBannerDisplayStateEventCallback(BannerDisplayStateDidChange callback) {
            CheckPlacementTypeAvailability(PlacementType.Banner);
            BannerDisplayStateDidChangeEvent += callback;

            // when subscribing to banner display state change, also call it with initial state
            BannerWrapper bannerWrapper = _enabledPlacementsTypeWrappers[PlacementType.Banner] as BannerWrapper;
            callback(bannerWrapper.BannerDisplayState, bannerWrapper.BannerHeight);
        }

        public void UnRegisterBannerDisplayStateEventCallback(BannerDisplayStateDidChange callback) {
            BannerDisplayStateDidChangeEvent -= callback;
        }

        #region Tracking

        // Specific event handlers used to waitfor mopub tracking events and send appropriate Game event
        protected internal void OnAdDisplayNativeEventTriggered(PlacementType placementType, string adServiceName, string placement) {
            AdEvent data = new AdEvent(adServiceName, GetLastDisplayedPlacementName(placementType), placement, placementType.EventStringValue());
            _displayAdsEventWaiter.HandleNewEventData(data);
        }

        protected internal void OnAdRequestNativeEventTriggered(PlacementType placementType, string adServiceName, string placement) {
            AdEvent data = new AdEvent(adServiceName, GetLastRequestedPlacementName(placementType), placement, placementType.EventStringValue());
            GameEventSender.Instance().SendEvent(EventType.AdRequested, data.ToJSONString());
        }

        #endregion

        #region  Private Methods

        // Internal exceptions for wrong api usage: these exceptions shouldn't be caught and should make the user change is code
// Sanity checks
        private void CheckPlacementTypeAvailability(PlacementType type) {
            switch (type) {
                case PlacementType.Interstitial:
                    if (!Configuration.Interstitials) {
                        throw new Exception("Interstitial placements were not enabled");
                    }
                    break;
                case PlacementType.RewardVideo:
                    if (!Configuration.RewardedVideos) {
                        throw new Exception("RewardVideo placements were not enabled");
                    }
                    break;
                case PlacementType.Banner:
                    if (!Configuration.Banners) {
                        throw new Exception("Banner placements were not enabled");
                    }
                    break;
            }
        }

        // Anonymous listeners saving provider-type dependant datas
        private void OnBannerDisplayStateDidChange(PlacementDisplayState newDisplayState, float bannerheight) {
            if (BannerDisplayStateDidChangeEvent != null) {
                BannerDisplayStateDidChangeEvent(newDisplayState, bannerheight);
            }
        }

        private string GetLastRequestedPlacementName(PlacementType type) {
            return _enabledPlacementsTypeWrappers[type].GetLastRequestedPlacementName();
        }

        private string GetLastDisplayedPlacementName(PlacementType type) {
            return _enabledPlacementsTypeWrappers[type].GetLastDisplayedPlacementName();
        }

        //register Listerner to the ConsentStatusChanged Event
        private void RegisterConsentStatusChangeEvents() {
            MoPubManager.OnConsentStatusChangedEvent +=
                delegate(MoPubBase.Consent.Status oldConsentStatus, MoPubBase.Consent.Status newConsentStatus, bool canCollectPersonalInformation) {
                    _consentProvider.SaveStatus(canCollectPersonalInformation);
                };
        }

        #endregion

    }

}
