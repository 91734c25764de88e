/*
 * Drives the store screen: platform terms and restore button, the prices of the week, one-month,
 * six-month and lifetime products (the six-month one beside six months at the one-month price),
 * then back, purchase and restore. Prices show "---" until the in-app manager is initialized.
 * A successful purchase, or a restore that leaves a subscription, closes the screen.
 */
using System.Globalization;
using DrumsScripts.Common;
using DrumsScripts.Devices;
using DrumsScripts.Event;
using DrumsScripts.GlobalInput;
using DrumsScripts.i18n;
using DrumsScripts.Screen;

namespace DrumsScripts.Store
{
    /// <summary>
    /// Registered as a back-press listener in OnScreenShow and removed in OnDestroy; all
    /// subscriptions to the in-app manager are also dropped in OnDestroy.
    /// </summary>
    public class StorePresenter : OnBackPressedListener
    {
        /// <summary>
        /// Shown in all five price slots until the in-app manager reports that it is initialized.
        /// </summary>
        private const string Placeholder = "---";

        private readonly StoreView _view;
        private readonly InAppManager _inAppManager;
        private readonly EventManager _eventManager;
        private readonly LocalizationManager _localizationManager;
        private readonly DeviceManager _deviceManager;
        private readonly ScreenManager _screenManager;
        private readonly GlobalInputManager _globalInputManager;

        /// <summary>
        /// True from a restore click until the first unlock after it, a purchase, or OnDestroy;
        /// OnInAppUnlocked acts only while it is set.
        /// </summary>
        private bool _restoring;

        public StorePresenter(StoreView view, InAppManager inAppManager, EventManager eventManager, LocalizationManager localizationManager, DeviceManager deviceManager, ScreenManager screenManager, GlobalInputManager globalInputManager)
        {
            Precondition.CheckNotNull(view);
            Precondition.CheckNotNull(inAppManager);
            Precondition.CheckNotNull(eventManager);
            Precondition.CheckNotNull(localizationManager);
            Precondition.CheckNotNull(deviceManager);
            Precondition.CheckNotNull(screenManager);
            Precondition.CheckNotNull(globalInputManager);

            _view = view;
            _inAppManager = inAppManager;
            _eventManager = eventManager;
            _localizationManager = localizationManager;
            _deviceManager = deviceManager;
            _screenManager = screenManager;
            _globalInputManager = globalInputManager;
        }

        /// <summary>
        /// Returning true takes the press here. While hiding, the press is swallowed without
        /// quitting again; only a hidden screen lets it pass on.
        /// </summary>
        public bool OnBackPressed()
        {
            switch (_view.GetScreenVisibility())
            {
                case ScreenBehaviour.Visibility.Showing:
                case ScreenBehaviour.Visibility.Shown:
                    Quit();
                    return true;
                case ScreenBehaviour.Visibility.Hiding:
                    return true;
                case ScreenBehaviour.Visibility.Hidden:
                    return false;
                default:
                    // Any other visibility value throws.
                    throw new System.ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// The restore button and Apple terms appear only on iOS, and the Android terms only on
        /// Android; any other device target throws before the initialization handler is subscribed.
        /// </summary>
        public void Start()
        {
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

            // If the manager is already initialized, this may not fire again, so OnScreenShow also
            // checks the status directly.
            _inAppManager.OnInAppInitializedDelegate += OnInAppManagerInitialized;
        }

        public void OnDestroy()
        {
            _globalInputManager.RemoveOnBackPressedListeners(this);
            _inAppManager.OnInAppInitializedDelegate -= OnInAppManagerInitialized;
            // Removing a handler that was never added is a no-op for C# delegates, so this is also
            // correct when no restore is pending.
            UnMarkWaitingRestore();
        }

        public void OnScreenShow(StoreOpeningOrigin origin)
        {
            _globalInputManager.AddOnBackPressedListeners(this, GlobalInputManagerImpl.Priority.NavigationBack);

            _eventManager.SendStoreScreenOpen(origin.ToString());

            // Prices are shown at once if they are known; otherwise the placeholders wait for
            // OnInAppManagerInitialized to replace them.
            if (_inAppManager.GetStatus() == InAppManagerStatus.Initialized)
            {
                DisplayPrices();
            }
            else
            {
                // The five slots, in order: week subtitle, one month, six months, six months at
                // the monthly rate, lifetime.
                _view.SetPurchaseTextButtons(Placeholder, Placeholder, Placeholder, Placeholder, Placeholder);
            }
        }

        public void OnBackButtonClicked()
        {
            Quit();
        }

        public void OnRestoreButtonClicked()
        {
            // The mark is set before Restore so that an unlock raised while Restore is still
            // running is already caught.
            MarkWaitingRestore();
            _inAppManager.Restore(RestoreCallback);
        }

        public void OnPurchaseButtonWeekClicked()
        {
            Buy(InAppConst.VariationStoreSubsWeekly_07_07_99);
        }

        public void OnPurchaseButtonOneMonthClicked()
        {
            Buy(InAppConst.VariationStoreSubsMonthly_00_12_99);
        }

        public void OnPurchaseButtonSixMonthClicked()
        {
            Buy(InAppConst.VariationStoreSubsBiannually_00_39_99);
        }

        public void OnPurchaseButtonLifetimeClicked()
        {
            Buy(InAppConst.VariationStoreNonconsumable_00_49_99);
        }

        private string Sku(string variation)
        {
            // The same variation maps to a different SKU for each device target.
            return InAppConst.GetInAppVariationSku(variation, _deviceManager.GetDeviceTarget());
        }

        private void Buy(string variation)
        {
            // A pending restore is cleared so that unlocks of this purchase are not taken as a restore.
            UnMarkWaitingRestore();
            // Only a non-null result sends the buy-click event with product, currency and price.
            InAppData inAppData = _inAppManager.Buy(Sku(variation), BuyCallback);
            if (inAppData != null)
            {
                _eventManager.SendBuyClicked(SendBuyClickedEnum.Store, inAppData.ProductId, inAppData.CurrencyCode, inAppData.Price);
            }
        }

        private void Quit()
        {
            // The close-button reason is sent for back presses too, since OnBackPressed also ends
            // here.
            _eventManager.SendStoreScreenDismiss(SendStoreScreenDismissEnum.CloseButton);

            _screenManager.HideStoreScreen(ScreenTransitionOrientation.Bottom);
        }

        private void RestoreCallback(bool isProcessFinished)
        {
            // The popup shows only when the restore has finished without leaving a subscription;
            // an unfinished report does nothing here.
            if (isProcessFinished && !_inAppManager.IsSubscribe())
            {
                MNPopup popup = new MNPopup("Restore", "There was no purchase to restore");
                popup.AddAction("OK", () => { });

                popup.Show();
            }
        }

        private void BuyCallback(Payment.Result result)
        {
            // A failed purchase leaves the screen open and sends no event.
            if (!result.IsSuccess)
            {
                return;
            }

            _eventManager.SendStoreScreenDismissAfterSubscription(result.PurchasedProductId);

            _screenManager.HideStoreScreen(ScreenTransitionOrientation.Bottom);
        }

        /// <summary>
        /// Runs both when the screen is shown and when initialization completes later.
        /// </summary>
        private void DisplayPrices()
        {
            SubscriptionDetails week = _inAppManager.GetSubscriptionDetails(Sku(InAppConst.VariationStoreSubsWeekly_07_07_99));
            SubscriptionDetails oneMonth = _inAppManager.GetSubscriptionDetails(Sku(InAppConst.VariationStoreSubsMonthly_00_12_99));
            SubscriptionDetails sixMonth = _inAppManager.GetSubscriptionDetails(Sku(InAppConst.VariationStoreSubsBiannually_00_39_99));
            SubscriptionDetails lifetime = _inAppManager.GetSubscriptionDetails(Sku(InAppConst.VariationStoreNonconsumable_00_49_99));

            // A free-trial period above zero selects the first subtitle key; with none, the second
            // key is used. In both cases the week price fills the {0} slot.
            string weekSubtitleId = week.GetFreeTrialPeriod() > 0 ? "store_button_subtitle_price_per_week" : "store_button_subtitle_price_per_week_2";
            string weekSubtitle = string.Format(_localizationManager.GetLocalizedValue(weekSubtitleId), week.GetLocalizedPriceString());
            // Six months paid month by month, struck through beside the six-month price.
            string sixMonthRealPrice = string.Format(CultureInfo.InvariantCulture, "{0:0.00} {1}", oneMonth.GetLocalizedPrice() * 6, oneMonth.GetIsoCurrencyCode());

            // The fourth slot is the one-month price times six, formatted invariantly with the ISO
            // code: 12.99 EUR gives 77.94 EUR, always with a dot and two decimals.
            _view.SetPurchaseTextButtons(weekSubtitle, oneMonth.GetLocalizedPriceString(), sixMonth.GetLocalizedPriceString(), sixMonthRealPrice, lifetime.GetLocalizedPriceString());
        }

        private void MarkWaitingRestore()
        {
            _restoring = true;
            // Each call adds the handler once more; UnMarkWaitingRestore removes one copy per
            // call.
            _inAppManager.OnInAppsUnlockedDelegate += OnInAppUnlocked;
        }

        private void UnMarkWaitingRestore()
        {
            _restoring = false;
            _inAppManager.OnInAppsUnlockedDelegate -= OnInAppUnlocked;
        }

        /// <summary>
        /// Unlocks that arrive without a pending restore are ignored, so a purchase cannot close
        /// the screen through this path.
        /// </summary>
        private void OnInAppUnlocked(string inAppId)
        {
            if (!_restoring)
            {
                return;
            }

            // The mark is cleared first, so later unlocks from the same restore return early;
            // without an active subscription, the screen stays open.
            UnMarkWaitingRestore();
            if (!_inAppManager.IsSubscribe())
            {
                return;
            }

            _eventManager.SendStoreScreenDismiss(SendStoreScreenDismissEnum.RestoreSuccess);
            _screenManager.HideStoreScreen(ScreenTransitionOrientation.Bottom);
        }

        /// <summary>
        /// Replaces the placeholders set in OnScreenShow once prices are available.
        /// </summary>
        private void OnInAppManagerInitialized()
        {
            DisplayPrices();
        }
    }
}
