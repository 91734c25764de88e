/*
 * Displays the store screen and forwards every user action to a StorePresenter. The presenter
 * sends prices, terms and button visibility back through the StoreView methods. Awake builds the
 * presenter from scene and application services, and Start and OnDestroy pass the lifecycle on.
 * ShowStoreWithOrigin hands the opening origin to the presenter before the screen's show
 * transition begins. The presenter is the only shared state, so it must exist before any other
 * member runs.
 */
using DrumsScripts.ApplicationPackage;
using DrumsScripts.DrumsScene;
using DrumsScripts.Event;
using DrumsScripts.GlobalInput;
using DrumsScripts.i18n;
using DrumsScripts.Screen;
using JetBrains.Annotations;
using UnityEngine;
using Debug = UnityEngine.Debug;
using InAppManager = DrumsScripts.Store.InAppManager;
using TMPro;

namespace DrumsScripts.Store
{
    public class StoreScreen : Screen.ScreenBehaviour, StoreView
    {
        [SerializeField] private GameObject _restoreButton;

        [SerializeField] private GameObject _iOsTosContainer;
        [SerializeField] private GameObject _androidTosContainer;

        [SerializeField] private TextMeshProUGUI _androidTosText;
        [SerializeField] private TextMeshProUGUI _iosTosText;

        [SerializeField] private UnityEngine.UI.Text _purchaseButtonWeekSubtitleText;
        [SerializeField] private UnityEngine.UI.Text _purchaseButtonOneMonthPriceText;
        [SerializeField] private UnityEngine.UI.Text _purchaseButtonSixMonthCurrentPriceText;
        [SerializeField] private TextMeshProUGUI _purchaseButtonSixMonthRealPriceText;
        [SerializeField] private UnityEngine.UI.Text _purchaseButtonLifetimePriceText;

        /// <summary>
        /// Created in Awake so it is ready before Start, OnDestroy or any show call reaches it.
        /// </summary>
        private StorePresenter _presenter;

        protected void Awake()
        {
            _presenter = CreatePresenter();
        }

        protected override void Start()
        {
            // base.Start runs before the presenter starts, so the screen's own setup comes before
            // any view updates from the presenter.
            base.Start();

            _presenter.Start();
        }

        private void OnDestroy()
        {
            _presenter.OnDestroy();
        }

        /// <summary>
        /// The presenter learns the origin before Show runs, so its setup for this opening happens
        /// before the transition; orientation defaults to Bottom.
        /// </summary>
        public void ShowStoreWithOrigin(StoreOpeningOrigin origin, ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom)
        {
            _presenter.OnScreenShow(origin);

            Show(orientation);
        }

        /// <summary>
        /// The strings are written as given except the six-month real price, which is wrapped in
        /// TextMesh Pro &lt;s&gt; rich-text tags so it shows struck through beside the current
        /// price, e.g. "9.99" becomes "&lt;s&gt;9.99&lt;/s&gt;".
        /// </summary>
        public void SetPurchaseTextButtons(string weekSubtitleText, string oneMonthPriceText, string sixMonthCurrentPriceText, string sixMonthRealPriceText, string lifetimePriceText)
        {
            _purchaseButtonWeekSubtitleText.text = weekSubtitleText;
            _purchaseButtonOneMonthPriceText.text = oneMonthPriceText;
            _purchaseButtonSixMonthCurrentPriceText.text = sixMonthCurrentPriceText;
            _purchaseButtonSixMonthRealPriceText.text = $"<s>{sixMonthRealPriceText}</s>";
            _purchaseButtonLifetimePriceText.text = lifetimePriceText;
        }

        public void SetRestoreVisibility(bool visible)
        {
            _restoreButton.SetActive(visible);
        }

        public void SetAndroidTosVisibility(bool visible)
        {
            _androidTosContainer.SetActive(visible);
        }

        public void SetIosTosVisibility(bool visible)
        {
            _iOsTosContainer.SetActive(visible);
        }

        public void SetIosTosText(string text)
        {
            _iosTosText.text = text;
        }

        public void SetAndroidTosText(string text)
        {
            _androidTosText.text = text;
        }

        /// <summary>
        /// Lets the presenter read the screen's current transition state through the StoreView
        /// interface.
        /// </summary>
        public ScreenBehaviour.Visibility GetScreenVisibility()
        {
            return GetVisibility();
        }

        #region Click methodes

        /// <summary>
        /// The click handlers hold no logic and only forward to the presenter; UsedImplicitly keeps
        /// them from being flagged as unused, since no code here calls them.
        /// </summary>
        [UsedImplicitly]
        public void OnBackButtonClicked()
        {
            _presenter.OnBackButtonClicked();
        }

        [UsedImplicitly]
        public void OnRestoreButtonClicked()
        {
            _presenter.OnRestoreButtonClicked();
        }

        [UsedImplicitly]
        public void OnPurchaseButtonWeekClicked()
        {
            _presenter.OnPurchaseButtonWeekClicked();
        }

        [UsedImplicitly]
        public void OnPurchaseButtonOneMonthClicked()
        {
            _presenter.OnPurchaseButtonOneMonthClicked();
        }

        [UsedImplicitly]
        public void OnPurchaseButtonSixMonthClicked()
        {
            _presenter.OnPurchaseButtonSixMonthClicked();
        }

        [UsedImplicitly]
        public void OnPurchaseButtonLifetimeClicked()
        {
            _presenter.OnPurchaseButtonLifetimeClicked();
        }

        #endregion

        #region Factory methods

        /// <summary>
        /// Takes the in-app, screen and global-input managers from DrumsSceneGraph and the event,
        /// localization and device managers from ApplicationGraph, and passes this screen in as the
        /// view.
        /// </summary>
        private StorePresenter CreatePresenter()
        {
            InAppManager inAppManager = DrumsSceneGraph.GetInAppManager();
            EventManager eventManager = ApplicationGraph.GetEventManager();
            LocalizationManager localizationManager = ApplicationGraph.GetLocalizationManager();
            Devices.DeviceManager deviceManager = ApplicationGraph.GetDeviceManager();
            ScreenManager screenManager = DrumsSceneGraph.GetScreenManager();
            GlobalInputManager globalInputManager = DrumsSceneGraph.GetGlobalInputManager();

            return new StorePresenter(this, inAppManager, eventManager, localizationManager, deviceManager, screenManager, globalInputManager);
        }

        #endregion
    }
}
