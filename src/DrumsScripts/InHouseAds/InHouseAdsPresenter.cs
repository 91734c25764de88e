/*
 * Drives the in-house ads screen through two placements: a store page advertising a subscription
 * trial, and an external interstitial ad shown over a blank screen. The hosting view calls a Show
 * overload, then OnScreenShown once the screen starts appearing, and the stored placement decides
 * which path runs. Store prices come from the in-app manager, possibly only after it finishes
 * initializing, and are formatted with localized templates. An interstitial is preloaded at
 * construction for non-subscribers, and button, back-key and ad callbacks all end in Quit, which
 * asks the view to hide.
 */
using System;
using DrumsScripts.ApplicationPackage;
using DrumsScripts.Common;
using DrumsScripts.Devices;
using DrumsScripts.Ads;
using DrumsScripts.Event;
using DrumsScripts.GlobalInput;
using DrumsScripts.i18n;
using DrumsScripts.Screen;
using DrumsScripts.Store;
using DrumsScripts.SubscriptionAbTest;
using JetBrains.Annotations;
using BRAROTIA.Ads;

namespace DrumsScripts.InHouseAds
{
    public class InHouseAdsPresenter : OnBackPressedListener
    {
        [NotNull]
        private readonly InHouseAdsView _view;
        [NotNull]
        private readonly EventManager _eventManager;
        [NotNull]
        private readonly InAppManager _inAppManager;
        [NotNull]
        private readonly SubscriptionAbTestManager _subscriptionAbTestManager;
        [NotNull]
        private readonly LocalizationManager _localizationManager;
        [NotNull]
        private readonly ExternalAdsWrapper _externalAdsWrapper;
        [NotNull]
        private readonly DeviceManager _deviceManager;
        [NotNull]
        private readonly GlobalInputManager _globalInputManager;
        /// <summary>
        /// Placement name passed both when loading and when displaying the interstitial, so both
        /// calls refer to the same ad slot.
        /// </summary>
        private const string PlacementId = "DrumsBrarotiaMopubHomeInterstitial";

        /// <summary>
        /// Set by either Show overload and read by OnScreenShown and OnBackButtonClicked, so a Show
        /// call has to come before them.
        /// </summary>
        [NotNull]
        private InHouseAdsPlacement _placement;

        public InHouseAdsPresenter([NotNull] InHouseAdsView view, [NotNull] EventManager eventManager,
            [NotNull] InAppManager inAppManager, [NotNull] SubscriptionAbTestManager subscriptionAbTestManager,
            [NotNull] LocalizationManager localizationManager, [NotNull] ExternalAdsWrapper externalAdsWrapper,
            [NotNull] DeviceManager deviceManager, [NotNull] GlobalInputManager globalInputManager)
        {
            Precondition.CheckNotNull(view);
            Precondition.CheckNotNull(eventManager);
            Precondition.CheckNotNull(inAppManager);
            Precondition.CheckNotNull(subscriptionAbTestManager);
            Precondition.CheckNotNull(localizationManager);
            Precondition.CheckNotNull(deviceManager);
            Precondition.CheckNotNull(globalInputManager);

            _view = view;
            _eventManager = eventManager;
            _inAppManager = inAppManager;
            _subscriptionAbTestManager = subscriptionAbTestManager;
            _localizationManager = localizationManager;
            _externalAdsWrapper = externalAdsWrapper;
            _deviceManager = deviceManager;
            _globalInputManager = globalInputManager;

            // Subscribers get no background preload; with launchOnceLoaded false the ad is only
            // loaded, never displayed, and every loading state is ignored.
            if (!inAppManager.IsSubscribe())
            {
                LoadInterstitial(false);
            }
        }

        public bool OnBackPressed()
        {
            // Returning true consumes the back press; returning false lets other registered
            // listeners handle it.
            switch (_view.GetScreenVisibility())
            {
                case ScreenBehaviour.Visibility.Showing:
                    Quit();
                    return true;
                case ScreenBehaviour.Visibility.Shown:
                    Quit();
                    return true;
                // While the hide transition is running, the press is swallowed without starting a
                // second hide.
                case ScreenBehaviour.Visibility.Hiding:
                    return true;
                // A hidden screen does not claim the key, so the press falls through to other
                // listeners.
                case ScreenBehaviour.Visibility.Hidden:
                    return false;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public void OnDestroy()
        {
            // Undoes the registrations made in Show and OnScreenShown so a destroyed screen no
            // longer receives back presses or initialization callbacks.
            _globalInputManager.RemoveOnBackPressedListeners(this);
            _inAppManager.OnInAppInitializedDelegate -= OnInAppManagerInitialized;
        }

        public void Show()
        {
            // Registered at navigation-back priority; OnDestroy removes this registration.
            _globalInputManager.AddOnBackPressedListeners(this, GlobalInputManagerImpl.Priority.NavigationBack);

            // The parameterless overload always opens the store page and reports its opening.
            _placement = InHouseAdsPlacement.InternalStoreAd;
            _eventManager.SendInHouseStoreScreenOpen();
        }

        public void Show([NotNull] InHouseAdsPlacement placement)
        {
            _globalInputManager.AddOnBackPressedListeners(this, GlobalInputManagerImpl.Priority.NavigationBack);

            _placement = placement;

            // Only the store placement reports a screen-open event; interstitials send none here.
            if (_placement == InHouseAdsPlacement.InternalStoreAd)
            {
                _eventManager.SendInHouseStoreScreenOpen();
            }
        }

        public void OnScreenShown()
        {
            // Runs when the view starts Showing; the placement must already be set by a Show
            // overload, and a value matching neither case throws.
            switch (_placement)
            {
                case InHouseAdsPlacement.ExternalInterstitialAd:
                    // Store content is hidden so only the interstitial, or the editor's timed
                    // fake, fills the screen.
                    _view.SetStoreContentVisibility(false);
                    DisplayInterstitial();
                    break;
                case InHouseAdsPlacement.InternalStoreAd:
                    _view.SetStoreContentVisibility(true);
                    // Prices can only be read once the in-app manager is initialized; until then
                    // dash placeholders are shown and the callback fills in the real text later.
                    if (_inAppManager.GetStatus() == InAppManagerStatus.Initialized)
                    {
                        OnInAppManagerInitialized();
                    }
                    else
                    {
                        _view.SetStorePrice("----");
                        _view.SetStoreTrialTime("----");
                        // Removing before adding keeps exactly one subscription even when the
                        // store is shown several times before initialization completes.
                        _inAppManager.OnInAppInitializedDelegate -= OnInAppManagerInitialized;
                        _inAppManager.OnInAppInitializedDelegate += OnInAppManagerInitialized;
                    }

                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void DisplayInterstitial()
        {
            // In the editor no ad is requested; the screen just hides itself after two seconds.
            if (_deviceManager.IsEditor())
            {
                // Fake the interstitial
                _view.PostHide(2f);
            }
            else
            {
                // launchOnceLoaded true makes the load callback display the ad when it loads, or
                // quit when loading fails.
                LoadInterstitial(true);
            }
        }

        public void OnBackButtonClicked()
        {
            // Dismiss analytics are sent only for the store page, matching the open event sent in
            // Show.
            if (_placement == InHouseAdsPlacement.InternalStoreAd)
            {
                _eventManager.SendInHouseStoreScreenDismiss(SendStoreScreenDismissEnum.CloseButton);
            }

            Quit();
        }

        public void OnStartFreeTrialButtonClicked()
        {
            // Buy returns the product data at once and reports the purchase later through the
            // callback; a failed purchase leaves the screen open, while a successful one logs the
            // purchased product and hides the screen.
            var subscriptionInAppData = _inAppManager.Buy(_subscriptionAbTestManager.GetSku(),
                result =>
                {
                    if (!result.IsSuccess) return;

                    _eventManager.SendInHouseStoreScreenDismissAfterSubscription(
                        result.PurchasedProductId);
                    Quit();
                });

            // No buy-click event is sent when Buy returns no data for the SKU.
            if (subscriptionInAppData != null)
            {
                _eventManager.SendBuyClicked(SendBuyClickedEnum.InHouseAdsStore, subscriptionInAppData.ProductId,
                    subscriptionInAppData.CurrencyCode, subscriptionInAppData.Price);
            }
        }

        private void OnAdsFailed()
        {
            Quit();
        }

        private void OnAdsClosed()
        {
            Quit();
        }

        private void OnInAppManagerInitialized()
        {
            _view.SetStorePrice(ComputeStorePriceString());
            _view.SetStoreTrialTime(ComputeTrialTime());
        }

        private string ComputeStorePriceString()
        {
            var sku = _subscriptionAbTestManager.GetSku();
            var subscriptionDetails = _inAppManager.GetSubscriptionDetails(sku);
            // The subscription duration picks the template, for example a monthly SKU uses the
            // month template, whose placeholder receives the store's localized price; a biannual
            // or unknown duration throws in GetStorePriceId.
            var storePriceId = GetStorePriceId(subscriptionDetails.GetSubscriptionDuration());
            return string.Format(_localizationManager.GetLocalizedValue(storePriceId),
                subscriptionDetails.GetLocalizedPriceString());
        }

        private string ComputeTrialTime()
        {
            // The localized template receives the free-trial period from the store details of the
            // SKU currently chosen by the A/B test manager.
            return string.Format(_localizationManager.GetLocalizedValue("splash_store_x_days_trial"),
                _inAppManager.GetSubscriptionDetails(_subscriptionAbTestManager.GetSku()).GetFreeTrialPeriod());
        }

        private void Quit()
        {
            _view.HideScreen();
        }

        private void LoadInterstitial(bool launchOnceLoaded)
        {
            // The load callback switches on each reported loading state; when launchOnceLoaded is
            // false, no state leads to any action.
            _externalAdsWrapper.LoadContent(PlacementType.Interstitial, PlacementId,
                loadingState =>
                {
                    switch (loadingState)
                    {
                        // Every state without a usable ad closes the screen when a display was
                        // requested, so a failed load does not leave the blank screen up.
                        case PlacementLoadingState.NotLoaded:
                        case PlacementLoadingState.Failure:
                        case PlacementLoadingState.Expired:
                        case PlacementLoadingState.SDKNotInitialized:
                            if (launchOnceLoaded)
                            {
                                OnAdsFailed();
                            }

                            break;
                        // Loading is intermediate; nothing happens until a later state arrives.
                        case PlacementLoadingState.Loading:
                            break;
                        case PlacementLoadingState.Loaded:
                            if (launchOnceLoaded)
                            {
                                // Closing the ad hides the screen; the second callback starts a
                                // new background load so another ad can be ready next time.
                                _externalAdsWrapper.DisplayContent(PlacementType.Interstitial, PlacementId,
                                    result => { OnAdsClosed(); }, interaction => { LoadInterstitial(false); });
                            }

                            break;
                        default:
                            throw new ArgumentOutOfRangeException(nameof(loadingState), loadingState, null);
                    }
                }, false);
        }

        [NotNull]
        private static string GetStorePriceId(SubscriptionDuration subTime)
        {
            // Maps a subscription duration to its price template key; only weekly, monthly and
            // annual durations have a template.
            switch (subTime)
            {
                case SubscriptionDuration.Weekly:
                    return "splash_store_price_free_trial_week";
                case SubscriptionDuration.Monthly:
                    return "splash_store_price_free_trial_month";
                case SubscriptionDuration.Annually:
                    return "splash_store_price_free_trial_year";
                case SubscriptionDuration.Biannually:
                case SubscriptionDuration.Unknown:
                default:
                    throw new ArgumentOutOfRangeException(nameof(subTime), subTime, null);
            }
        }
    }
}
