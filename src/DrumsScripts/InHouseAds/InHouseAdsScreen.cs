/*
 * Unity screen that acts as the view for the in-house ads presenter: it builds the presenter in
 * Awake from the application and scene graphs, forwards button clicks and lifecycle events to it,
 * and exposes setters the presenter uses for store text, content visibility and hiding. Showing
 * goes through the presenter first so the placement is known, and the later change to Showing
 * triggers the presenter's OnScreenShown.
 */
using System;
using System.Collections;
using DrumsScripts.ApplicationPackage;
using DrumsScripts.Devices;
using DrumsScripts.DrumsScene;
using DrumsScripts.Screen;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace DrumsScripts.InHouseAds
{
    public class InHouseAdsScreen : ScreenBehaviour, InHouseAdsView
    {
        [SerializeField, NotNull, UsedImplicitly] private GameObject _storeContent;
        [SerializeField, NotNull, UsedImplicitly] private Text _startSubTrial;
        [SerializeField, NotNull, UsedImplicitly] private Text _storePrice;
        [SerializeField, NotNull, UsedImplicitly] private GameObject _iosTosContainer;
        [SerializeField, NotNull, UsedImplicitly] private TMPro.TextMeshProUGUI _iosTosText;
        [SerializeField, NotNull, UsedImplicitly] private TMPro.TextMeshProUGUI _androidTosText;

        /// <summary>
        /// Created in Awake so it exists before Start or any Show call uses it.
        /// </summary>
        [NotNull, UsedImplicitly] private InHouseAdsPresenter _presenter;

        [UsedImplicitly]
        protected void Awake()
        {
            _presenter = CreatePresenter();
        }

        [UsedImplicitly]
        protected override void Start()
        {
            base.Start();

            var localizationManager = ApplicationGraph.GetLocalizationManager();
            var deviceManager = ApplicationGraph.GetDeviceManager();
            // Android hides the iOS terms block and shows its own text; iOS only fills its text
            // and keeps the layout as set in the scene; unsupported targets leave both untouched.
            switch (deviceManager.GetDeviceTarget())
            {
                case DeviceTarget.Android:
                    _iosTosContainer.SetActive(false);
                    _androidTosText.gameObject.SetActive(true);
                    _androidTosText.text = localizationManager.GetLocalizedValue("store_android_terms_of_user");
                    break;
                case DeviceTarget.Ios:
                    _iosTosText.text = localizationManager.GetLocalizedValue("store_apple_terms_of_user");
                    break;
                case DeviceTarget.NotSupported:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            // Lets the presenter drop its back-key and initialization subscriptions when the
            // screen is destroyed.
            _presenter.OnDestroy();
        }

        public override void Show(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom)
        {
            // The presenter is told first so its placement is set before the base transition makes
            // the screen Showing.
            _presenter.Show();
            base.Show(orientation);
        }

        public void Show([NotNull] InHouseAdsPlacement placement,
            ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom)
        {
            _presenter.Show(placement);
            base.Show(orientation);
        }

        protected override void OnVisibilityChanged()
        {
            base.OnVisibilityChanged();

            // Only the Showing transition starts presenter work, so store prices or the
            // interstitial are set up once per opening rather than on every visibility change.
            if (GetVisibility() == Visibility.Showing)
            {
                _presenter.OnScreenShown();
            }
        }

        [UsedImplicitly]
        public void OnBackButtonClicked()
        {
            _presenter.OnBackButtonClicked();
        }

        [UsedImplicitly]
        public void OnStartFreeTrialButtonClicked()
        {
            _presenter.OnStartFreeTrialButtonClicked();
        }

        public void SetStoreContentVisibility(bool visibility)
        {
            // _storeContent is already a GameObject, so gameObject refers to the same object.
            _storeContent.gameObject.SetActive(visibility);
        }

        public void SetStorePrice(string price)
        {
            _storePrice.text = price;
        }

        public void SetStoreTrialTime(string trialTime)
        {
            _startSubTrial.text = trialTime;
        }

        public void HideScreen()
        {
            Hide(ScreenTransitionOrientation.Bottom);
        }

        public void PostHide(float duration)
        {
            // Hides after a delay without blocking the caller; the presenter uses it to fake an
            // interstitial in the editor.
            StartCoroutine(CreatePostHide(duration));
        }

        public ScreenBehaviour.Visibility GetScreenVisibility()
        {
            return GetVisibility();
        }

        [NotNull]
        private IEnumerator CreatePostHide(float duration)
        {
            // WaitForSeconds counts scaled game time, so the delay stretches if the time scale is
            // lowered.
            yield return new WaitForSeconds(duration);
            Hide(ScreenTransitionOrientation.Bottom);
        }

        [NotNull]
        private InHouseAdsPresenter CreatePresenter()
        {
            // Scene-scoped services come from DrumsSceneGraph and app-wide ones from
            // ApplicationGraph.
            var inAppManager = DrumsSceneGraph.GetInAppManager();
            var eventManager = ApplicationGraph.GetEventManager();
            var subscriptionAbTestManager = ApplicationGraph.GetSubscriptionAbTestManager();
            var localizationManager = ApplicationGraph.GetLocalizationManager();
            var externalAdsWrapper = DrumsSceneGraph.GetExternalAdsWrapper();
            var deviceManager = ApplicationGraph.GetDeviceManager();
            var globalInputManager = DrumsSceneGraph.GetGlobalInputManager();
            return new InHouseAdsPresenter(this, eventManager, inAppManager, subscriptionAbTestManager,
                localizationManager, externalAdsWrapper, deviceManager, globalInputManager);
        }
    }
}
