/*
 * Drives the single-track store screen. It fills the view with the track's title, the platform's
 * terms and restore button, and the price of the subscription SKU chosen by the A/B test manager,
 * then handles back, purchase and restore actions. OnScreenShow subscribes to back presses and
 * in-app initialization and shows placeholders until prices are available; OnScreenHide and
 * Destroy remove those subscriptions. During a restore, only an unlock that leaves an active
 * subscription closes the screen; a successful purchase closes it through the buy callback.
 */
using DrumsScripts.Common;
using DrumsScripts.Devices;
using DrumsScripts.Event;
using DrumsScripts.GlobalInput;
using DrumsScripts.i18n;
using DrumsScripts.Screen;
using DrumsScripts.Sheet;
using DrumsScripts.Store;
using DrumsScripts.SubscriptionAbTest;

namespace DrumsScripts.TrackStore
{
    public class TrackStorePresenter : OnBackPressedListener
    {
        private readonly TrackStoreView _view;
        private readonly InAppManager _inAppManager;
        private readonly EventManager _eventManager;
        private readonly LocalizationManager _localizationManager;
        private readonly DeviceManager _deviceManager;
        private readonly SubscriptionAbTestManager _subscriptionAbTestManager;
        private readonly SheetManager _sheetManager;
        private readonly ScreenManager _screenManager;
        private readonly GlobalInputManager _globalInputManager;

        /// <summary>
        /// True only between a restore request and either the first unlock event or the next
        /// purchase attempt.
        /// </summary>
        private bool _restoring;

        public TrackStorePresenter(TrackStoreView view, InAppManager inAppManager, EventManager eventManager, LocalizationManager localizationManager, DeviceManager deviceManager, SubscriptionAbTestManager subscriptionAbTestManager, SheetManager sheetManager, ScreenManager screenManager, GlobalInputManager globalInputManager)
        {
            Precondition.CheckNotNull(view);
            Precondition.CheckNotNull(inAppManager);
            Precondition.CheckNotNull(eventManager);
            Precondition.CheckNotNull(localizationManager);
            Precondition.CheckNotNull(deviceManager);
            Precondition.CheckNotNull(subscriptionAbTestManager);
            Precondition.CheckNotNull(sheetManager);
            Precondition.CheckNotNull(screenManager);
            Precondition.CheckNotNull(globalInputManager);

            _view = view;
            _inAppManager = inAppManager;
            _eventManager = eventManager;
            _localizationManager = localizationManager;
            _deviceManager = deviceManager;
            _subscriptionAbTestManager = subscriptionAbTestManager;
            _sheetManager = sheetManager;
            _screenManager = screenManager;
            _globalInputManager = globalInputManager;
        }

        /// <summary>
        /// Returning true consumes the back press. A showing or shown screen quits, a hiding one
        /// swallows the press without starting a second hide, and a hidden one returns false so
        /// other listeners can handle it.
        /// </summary>
        public bool OnBackPressed()
        {
            switch (_view.GetScreenVisibility())
            {
                case ScreenBehaviour.Visibility.Showing:
                    Quit();
                    return true;
                case ScreenBehaviour.Visibility.Shown:
                    Quit();
                    return true;
                case ScreenBehaviour.Visibility.Hiding:
                    return true;
                case ScreenBehaviour.Visibility.Hidden:
                    return false;
                default:
                    throw new System.ArgumentOutOfRangeException();
            }
        }

        public void Start()
        {
            // Android hides the restore button and shows the Android terms; iOS shows the restore
            // button and the Apple terms. Any other device target throws.
            switch (_deviceManager.GetDeviceTarget())
            {
                case DeviceTarget.Android:
                    _view.SetRestoreVisibility(false);
                    _view.SetIosTosVisibility(false);
                    _view.SetAndroidTosVisibility(true);
                    _view.SetAndroidTosText(_localizationManager.GetLocalizedValue("store_android_terms_of_user"));
                    break;
                case DeviceTarget.Ios:
                    _view.SetRestoreVisibility(true);
                    _view.SetIosTosVisibility(true);
                    _view.SetAndroidTosVisibility(false);
                    _view.SetIosTosText(_localizationManager.GetLocalizedValue("store_apple_terms_of_user"));
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException();
            }
        }

        public void Destroy()
        {
            _globalInputManager.RemoveOnBackPressedListeners(this);
            _inAppManager.OnInAppInitializedDelegate -= OnInAppManagerInitialized;
            UnMarkWaitingRestore();
        }

        public void OnScreenShow(string trackId)
        {
            _globalInputManager.AddOnBackPressedListeners(this, GlobalInputManagerImpl.Priority.NavigationBack);

            _eventManager.SendTrackStoreScreenOpen(trackId);

            Sheet.Sheet sheet = _sheetManager.GetSheet(trackId);
            _view.SetTrackInfos(sheet.GetTitle(), sheet.GetSubtitle());

            // The presenter subscribes to initialization before checking the status, so prices
            // appear either now or when initialization finishes later; until then both texts show
            // "---".
            _inAppManager.OnInAppInitializedDelegate += OnInAppManagerInitialized;

            if (_inAppManager.GetStatus() == InAppManagerStatus.Initialized)
            {
                GetAndDisplayInApp();
            }
            else
            {
                _view.SetSubscriptionText("---", "---");
            }
        }

        public void OnScreenHide()
        {
            _inAppManager.OnInAppInitializedDelegate -= OnInAppManagerInitialized;
        }

        public void OnBackButtonClicked()
        {
            Quit();
        }

        public void OnRestoreButtonClicked()
        {
            // The restore button is meant to be reachable only when not subscribed, so a
            // subscribed state throws.
            bool isSubscribe = _inAppManager.IsSubscribe();
            if (isSubscribe)
            {
                throw new System.Exception("Restore button should not be visible if subscribed");
            }

            // The unlock listener is attached before Restore starts, so an unlock raised during
            // the restore is not missed.
            MarkWaitingRestore();
            _inAppManager.Restore(RestoreCallback);
        }

        public void OnPurchaseButtonClicked()
        {
            bool isSubscribe = _inAppManager.IsSubscribe();
            if (isSubscribe)
            {
                throw new System.Exception("Buy button should not be visible if subscribed");
            }

            // Clears any pending restore so that unlocks caused by this purchase are not taken as
            // a restore success.
            UnMarkWaitingRestore();
            InAppData inAppData = _inAppManager.Buy(_subscriptionAbTestManager.GetSku(), BuyCallback);
            // When Buy returns null, no buy-clicked event is sent.
            if (inAppData != null)
            {
                _eventManager.SendBuyClicked(SendBuyClickedEnum.Store, inAppData.ProductId, inAppData.CurrencyCode, inAppData.Price);
            }
        }

        private void Quit()
        {
            _eventManager.SendTrackStoreScreenDismiss(SendStoreScreenDismissEnum.CloseButton);

            _screenManager.HideTrackStoreScreen(ScreenTransitionOrientation.Bottom);
        }

        private void RestoreCallback(bool isProcessFinished)
        {
            // Shows the popup only when the restore finished and left no subscription; an
            // unfinished process shows nothing.
            if (isProcessFinished && !_inAppManager.IsSubscribe())
            {
                MNPopup popup = new MNPopup("Restore", "There was no purchase to restore");
                popup.AddAction("OK", () => { });

                popup.Show();
            }
        }

        private void BuyCallback(Payment.Result result)
        {
            // A failed purchase leaves the screen open and sends no event; a success sends the
            // dismissal event with the bought product id and hides the screen.
            if (result.IsSuccess == false)
            {
                return;
            }

            _eventManager.SendTrackStoreScreenDismissAfterSubscription(result.PurchasedProductId);
            
            _view.HideScreen();
        }

        private void GetAndDisplayInApp()
        {
            // The free trial decides both keys. With a trial period above 0, a monthly SKU gives
            // carousel_title_free_trial and store_button_subtitle_price_per_month; without one it
            // gives carousel_title_no_free_trial and the _2 subtitle. The localized subtitle is a
            // format string whose {0} receives the store's localized price.
            SubscriptionDetails subscriptionDetails = _inAppManager.GetSubscriptionDetails(_subscriptionAbTestManager.GetSku());
            string titleId = GetTitleIdFromFreeTrial(subscriptionDetails.GetFreeTrialPeriod() > 0);
            string subtitleId = GetSubtitleIdFromToSubscriptionDuration(subscriptionDetails.GetSubscriptionDuration(), subscriptionDetails.GetFreeTrialPeriod() > 0);
            string text = string.Format(_localizationManager.GetLocalizedValue(subtitleId), subscriptionDetails.GetLocalizedPriceString());
            _view.SetSubscriptionText(_localizationManager.GetLocalizedValue(titleId), text);
        }

        private string GetSubtitleIdFromToSubscriptionDuration(SubscriptionDuration subTime, bool hasFreeTrial)
        {
            // Durations other than weekly, monthly and annually throw.
            switch (subTime)
            {
                case SubscriptionDuration.Weekly:
                    return hasFreeTrial ? "store_button_subtitle_price_per_week" : "store_button_subtitle_price_per_week_2";
                case SubscriptionDuration.Monthly:
                    return hasFreeTrial ? "store_button_subtitle_price_per_month" : "store_button_subtitle_price_per_month_2";
                case SubscriptionDuration.Annually:
                    return hasFreeTrial ? "store_button_subtitle_price_per_year" : "store_button_subtitle_price_per_year_2";
            }

            throw new System.ArgumentOutOfRangeException(nameof(subTime), subTime, null);
        }

        private string GetTitleIdFromFreeTrial(bool hasFreeTrial)
        {
            return hasFreeTrial ? "carousel_title_free_trial" : "carousel_title_no_free_trial";
        }

        private void MarkWaitingRestore()
        {
            _restoring = true;
            _inAppManager.OnInAppsUnlockedDelegate -= OnInAppUnlocked;
            _inAppManager.OnInAppsUnlockedDelegate += OnInAppUnlocked;
        }

        private void UnMarkWaitingRestore()
        {
            _restoring = false;
            _inAppManager.OnInAppsUnlockedDelegate -= OnInAppUnlocked;
        }

        private void OnInAppUnlocked(string inAppId)
        {
            if (!_restoring)
            {
                return;
            }

            // Unmarks before checking the subscription, so only the first unlock after a restore
            // is handled; the screen closes only if that restore left an active subscription.
            UnMarkWaitingRestore();
            if (!_inAppManager.IsSubscribe())
            {
                return;
            }

            _eventManager.SendTrackStoreScreenDismiss(SendStoreScreenDismissEnum.RestoreSuccess);
            _view.HideScreen();
        }

        /// <summary>
        /// Refreshes the price texts when the in-app manager finishes initializing while the screen
        /// is shown.
        /// </summary>
        private void OnInAppManagerInitialized()
        {
            GetAndDisplayInApp();
        }
    }
}
