using System;
using DrumsScripts.ApplicationFocus;
using DrumsScripts.ApplicationPackage;
using DrumsScripts.Common;
using DrumsScripts.Config;
using DrumsScripts.DrumsScene;
using DrumsScripts.Event;
using DrumsScripts.i18n;
using DrumsScripts.InHouseAds;
using DrumsScripts.Notification;
using DrumsScripts.OnBoardingInactivityPopup;
using DrumsScripts.Screen;
using DrumsScripts.Store;
using JetBrains.Annotations;

namespace DrumsScripts.OnBoarding
{
    /// <summary>
    /// Presenter for the OnBoarding, that handles impression, and interactions
    /// so it's controlled by the view
    /// </summary>
    public class OnBoardingPresenter
    {
        /// <summary>
        /// Number of pages the on boarding has at first
        /// </summary>
        private const int BASE_NB_PAGE_ON_BOARDING = 3;

        /// <summary>
        /// Error message refering to the internal storage of an inapp ID being null when
        /// it should'nt be
        /// </summary>
        private const string ErrorMessageCallStartOnBoarding =
            "Call StartOnBoarding first. Internal inAppToBuy is null.";

        /// <summary>
        /// Manager for the onboarding view
        /// </summary>
        private readonly OnBoardingView _view;
        
        /// <summary>
        /// Manager for [analytics] events
        /// </summary>
        private readonly EventManager _eventManager;
        
        /// <summary>
        /// Manager for in-app purchases
        /// </summary>
        private readonly InAppManager _inAppManager;
        
        /// <summary>
        /// Manager for the onboarding
        /// </summary>
        private readonly OnBoardingManager _onBoardingManager;
        
        /// <summary>
        /// Manager for the screen in general
        /// </summary>
        private readonly ScreenManager _screenManager;
        
        /// <summary>
        /// Holder of the application status
         /// </summary>
        private readonly ApplicationStatusHolder _applicationStatus;
        
        /// <summary>
        /// Storage for user preferences and config
        /// </summary>
        private readonly ConfigStorage _configStorage;
        
        /// <summary>
        /// Launcher for DrumsScene activity
        /// </summary>
        private readonly DrumsSceneLauncher _drumsSceneLauncher;
        
        /// <summary>
        /// Core util for localization
        /// </summary>
        private readonly LocalizationManager _localizationManager;
        
        /// <summary>
        /// Checks and notifies when application status has changed
        /// </summary>
        private readonly LocalNotificationAppFocusTrigger _localNotificationAppFocusTrigger;
        
        /// <summary>
        /// Module for displaying In House Ads
        /// </summary>
        private readonly InHouseAdsManager _inHouseAdsManager;
        
        /// <summary>
        /// Manager for Inactivity popup
        /// </summary>
        private readonly OnBoardingInactivityPopupManager _inactivityPopupManager;
        
        /// <summary>
        /// Manager for App Focus
        /// </summary>
        private readonly ApplicationFocusManager _applicationFocusManager;

        /// <summary>
        /// Whether the presenter has send the stat to the backend for the On Boarding
        /// second slide has been displayed
        /// </summary>
        private bool _didSendSecondSlideDisplayStat;

        /// <summary>
        /// Whether the presenter has send the stat to the backend for the On Boarding
        /// third slide has been displayed
        /// </summary>
        private bool _didSendThirdSlideDisplayStat;

        /// <summary>
        /// Whether the presenter has send the stat to the backend for the On Boarding
        /// last slide has been displayed
        /// </summary>
        private bool _didSendLastPageDisplayStat;

        /// <summary>
        /// Whether the presenter has send the stat to the backend for the On Boarding
        /// last slide has been displaying free premium page
        /// </summary>
        private bool _didSendFreePremiumVersionPageDisplayStat;

        /// <summary>
        /// Whether the presenter already performed last slide insertion check
        /// during this On Boarding process
        /// </summary>
        private bool _didPerformLastSlideInsertionCheck;

        /// <summary>
        /// Whether the presenter already performed last slide insertion
        /// during this On Boarding process
        /// </summary>
        private bool _didAppendLastSlide;

        /// <summary>
        /// Whether the presenter already performed free premium version insertion check
        /// during this On Boarding process
        /// </summary>
        private bool _didPerformFreePremiumVersionSlideInsertionCheck;

        /// <summary>
        /// Whether the presenter already performed free premium version insertion
        /// during this On Boarding process
        /// </summary>
        private bool _didAppendFreePremiumVersionSlide;

        /// <summary>
        /// Number of On Boarding Pages
        /// </summary>
        private int _nbOnBoardingPages;

        /// <summary>
        /// Current page index of the onboarding
        /// </summary>
        private int _currentPageIndex;

        /// <summary>
        /// Whether the presenter has to show splash store without any
        /// interruption
        /// </summary>
        private bool _displayedSplashStoreOnce;

        /// <summary>
        /// Whether the presenter must show inactivity popup during the on boarding.
        /// This value is true if popup has already been displayed once or if inactivity popup
        /// must not be shown at all because of ad displaying for example.
        /// </summary>
        private bool _displayedInactivityPopupOnce;
        
        /// <summary>
        /// Identifier of the InAppToSubscribe
        /// </summary>
        [CanBeNull]
        private string _inAppToBuy;

        /// <summary>
        /// Instantiate a new capability of presenting load screen operations
        /// </summary>
        /// <param name="view">
        /// View that can echo and control behaviours in the OnBoarding screen
        /// </param>
        /// <param name="eventManager">
        /// Hit any event to the Analytics provider (DevToDev, etc). 
        /// </param>
        /// <param name="inAppManager">
        /// Manager for any In App Purchase operation
        /// </param>
        /// <param name="onBoardingManager">
        /// Manager for OnBoarding operations
        /// </param>
        /// <param name="screenManager">
        /// Screen Manager
        /// </param>
        /// <param name="applicationStatusHolder">
        /// Holder for application status, e.g: deployed
        /// </param>
        /// <param name="configStorage">
        /// Configuration storage and preferences access
        /// </param>
        /// <param name="drumsSceneLauncher">
        /// Capability of launching the application natively
        /// </param>
        /// <param name="localizationManager">
        /// Manager for retrieving localized values from the current locale
        /// </param>
        /// <param name="localNotificationAppFocusTrigger">
        /// App focus change trigger setup.
        /// </param>
        /// <param name="inHouseAdsManager">
        /// Module for displaying In House Ads
        /// </param>
        /// <param name="inactivityPopupManager">
        /// Manager for inactivity popups
        /// </param>
        /// <param name="applicationFocusManager">
        /// Manager for applicationFocus
        /// </param>
        public OnBoardingPresenter(OnBoardingView view, EventManager eventManager, InAppManager inAppManager,
            OnBoardingManager onBoardingManager, ScreenManager screenManager,
            ApplicationStatusHolder applicationStatusHolder, ConfigStorage configStorage,
            DrumsSceneLauncher drumsSceneLauncher, LocalizationManager localizationManager,
            LocalNotificationAppFocusTrigger localNotificationAppFocusTrigger,
            [NotNull] InHouseAdsManager inHouseAdsManager,
            OnBoardingInactivityPopupManager inactivityPopupManager,
            [NotNull] ApplicationFocusManager applicationFocusManager)
        {
            Precondition.CheckNotNull(view);
            Precondition.CheckNotNull(eventManager);
            Precondition.CheckNotNull(inAppManager);
            Precondition.CheckNotNull(onBoardingManager);
            Precondition.CheckNotNull(screenManager);
            Precondition.CheckNotNull(applicationStatusHolder);
            Precondition.CheckNotNull(configStorage);
            Precondition.CheckNotNull(drumsSceneLauncher);
            Precondition.CheckNotNull(localizationManager);
            Precondition.CheckNotNull(localNotificationAppFocusTrigger);
            Precondition.CheckNotNull(inHouseAdsManager);
            Precondition.CheckNotNull(inactivityPopupManager);
            Precondition.CheckNotNull(applicationFocusManager);
            _view = view;
            _eventManager = eventManager;
            _inAppManager = inAppManager;
            _onBoardingManager = onBoardingManager;
            _screenManager = screenManager;
            _applicationStatus = applicationStatusHolder;
            _configStorage = configStorage;
            _drumsSceneLauncher = drumsSceneLauncher;
            _localizationManager = localizationManager;
            _localNotificationAppFocusTrigger = localNotificationAppFocusTrigger;
            _inHouseAdsManager = inHouseAdsManager;
            _inactivityPopupManager = inactivityPopupManager;
            _applicationFocusManager = applicationFocusManager;

            // By default, there are 3 onBoarding pages
            _nbOnBoardingPages = BASE_NB_PAGE_ON_BOARDING;

            // Tells we are on the first slide at start
            _currentPageIndex = 0;
        }

        /// <summary>
        /// Start the whole onboarding process
        /// </summary>
        /// <param name="inAppToDisplay">
        /// Inapp id to displayed
        /// </param>
        public void StartOnBoarding(string inAppToDisplay)
        {
            Precondition.CheckNotNull(inAppToDisplay);
            _inAppToBuy = inAppToDisplay;

            if (_inAppManager.GetStatus() == InAppManagerStatus.Initialized)
            {
                DisplayInApp();
            }
            else
            {
                _inAppManager.OnInAppInitializedDelegate +=
                    OnInAppManagerInitialized;
            }
            
            // Subscribe to inactivity popup
            _inactivityPopupManager.OnInactivityPopupDisplayed += OnInactivityPopupDisplayed;
            // Subscribe to app focus to manage inactivity popup start/stop
            _applicationFocusManager.FocusChangedEvent += FocusChangedEvent;

            _view.SetSlideDisplayType(OnBoardingSlideContentType.DefaultImage);
            _eventManager.SendOnBoardingScreenOpen();

            _screenManager.HideLoaderScreen(ScreenTransitionOrientation.None);

            // Hide black start screen:
            _screenManager.HideBlackStartScreen();

            _view.Show();
        }

        /// <summary>
        /// Destroys the presenter instance
        /// </summary>
        public void Destroy()
        {
            _inAppManager.OnInAppInitializedDelegate -=
                OnInAppManagerInitialized;
            
            _inAppManager.OnInAppsUnlockedDelegate -=
                OnInAppUnlockedOutsideOfOnBoarding;
            
            _inactivityPopupManager.OnInactivityPopupDisplayed -= OnInactivityPopupDisplayed;
            _applicationFocusManager.FocusChangedEvent -= FocusChangedEvent;
        }
        
        /// <summary>
        /// Called when the next button has been clicked
        /// </summary>
        public void OnNextButtonClicked()
        {
            if (_currentPageIndex == _nbOnBoardingPages - 1 && !_didAppendLastSlide)
            {
                // Last slide and no store slide was appended, so the
                // OnBoarding can be left
                _eventManager.SendOnBoardingScreenCloseWithoutStore();
                LeaveOnBoarding();
            }
            else
            {
                // Any other case, we perform default behaviour
                _view.TransitionToNextPage();
            }
        }

        /// <summary>
        /// Called when one of the onBoarding page has changed.
        /// </summary>
        /// <param name="newCurrentPage">
        /// Index of the current page.
        /// </param>
        /// <param name="didPageChanged">
        /// True if page has changed, it can be false when transition is concerned
        /// (skip etc...)
        /// </param>
        public void OnPageChanged(int newCurrentPage, bool didPageChanged)
        {
            _currentPageIndex = newCurrentPage;
            
            var userConfig = _configStorage.GetUserConfig();

            if (_currentPageIndex == 1 && !_didAppendFreePremiumVersionSlide &&
                !_didPerformFreePremiumVersionSlideInsertionCheck)
            {
                // NB page has to be incremented by one
                _didPerformFreePremiumVersionSlideInsertionCheck = true;
                
                var isPremiumUser = userConfig.Value;

                // If the user should see free premium version page, we add
                // it to the list
                if (isPremiumUser)
                {
                    _didAppendFreePremiumVersionSlide = true;
                    _nbOnBoardingPages += 1;
                    _view.AddFreePremiumVersionPage();
                }
            }

            // We should check the last slide insertion when the
            // second slide is being displayed
            if (_currentPageIndex == 1 && !_didAppendLastSlide &&
                !_didPerformLastSlideInsertionCheck && !userConfig.Value) 
            {
                // NB page has to be incremented by one
                _didPerformLastSlideInsertionCheck = true;

                // The application is deployed and the slide config state let us
                // display the 4th slide
                if (_applicationStatus.IsDeployed() &&
                    !_configStorage.GetSlideConfig().HideSlideValue)
                {
                    _didAppendLastSlide = true;
                    _nbOnBoardingPages += 1;
                    _view.AddFourthPage();
                }
            }
            
            if (_currentPageIndex == _nbOnBoardingPages - 1 && _didAppendLastSlide &&
                !_didSendLastPageDisplayStat) 
            {
                // It's the good time to send the stats that the last slide has been
                // displayed and mark that the 4th slide has been seen.
                _didSendLastPageDisplayStat = true;
                _eventManager.SendOnBoardingScreenDisplayStore();
                _onBoardingManager.MarkOnBoardingAsCompleted(true, 
                    _onBoardingManager.HasCompletedOnBoarding());
            }
            else if (_currentPageIndex == _nbOnBoardingPages - 1 && _didAppendFreePremiumVersionSlide &&
                     !_didSendFreePremiumVersionPageDisplayStat)
            {
                _didSendFreePremiumVersionPageDisplayStat = true;
                _eventManager.SendOnBoardingScreenDisplayStore();
            }
            else if (_currentPageIndex == 1 && !_didSendSecondSlideDisplayStat) 
            {
                // It's the good time to send the stats that the second slide has been
                // displayed, from this point the user can close the retention alert
                _didSendSecondSlideDisplayStat = true;
                _eventManager.SendOnBoardingSecondSlideDisplayed();
                _localNotificationAppFocusTrigger.SubscribeToAppFocus();
            }
            else if (_currentPageIndex == 2 
                     && !_didSendThirdSlideDisplayStat)
            {
                // It's the good time to send the stats that the third slide has been
                // displayed.
                _didSendThirdSlideDisplayStat = true;
                _eventManager.SendOnBoardingThirdSlideDisplayed();
               
            }

            // Inactivity management
            if (didPageChanged)
            {
                _view.UpdateDescriptionPage(_currentPageIndex);
                ManageInactivityPopup();
            }
        }
        
        /// <summary>
        /// Manage the display of the inactivity popup
        /// </summary>
        private void ManageInactivityPopup()
        {
            if (_displayedInactivityPopupOnce)
            {
                // Inactivity display already occured, no need to check anything
                return;
            }
            
            if (_currentPageIndex == _nbOnBoardingPages - 1 && _didAppendLastSlide)
            {
                _inactivityPopupManager.StartTimer();
            }
            else
            {
                // Ensure to stop the timer is it was running and didn't achieve yet
                // the end of its countdown.
                _inactivityPopupManager.StopTimer();
            }
        }
        
        /// <summary>
        /// Called when user clicked on the continue button in the last OnBoarding page
        /// </summary>
        public void OnContinueWithLimitedVersionClicked()
        {
            DisableInactivityPopupDisplay();

            _eventManager.SendOnBoardingScreenDismissStore(
                SendOnBoardingScreenDismissStoreEnum.CloseButton
            );
            
            if (_displayedSplashStoreOnce)
            {
                LeaveOnBoarding();
            }
            else
            {
                
                _eventManager.SendShowSplashStoreFrom4thOnBoardingSlide();
                _inAppManager.OnInAppsUnlockedDelegate +=
                    OnInAppUnlockedOutsideOfOnBoarding;
                _displayedSplashStoreOnce = true;
                
                if (!_inHouseAdsManager.ShowInHouseAdsIfAppropriate(
                        InHouseDisplayFrom.StartApplication, ScreenTransitionOrientation.Bottom,
                        InHouseAdsPlacement.InternalStoreAd))
                {
                    LeaveOnBoarding();   
                }
            }
        }

        /// <summary>
        /// Called when user clicked on the continue button with the free premium version
        /// </summary>
        public void OnContinueWithFreePremiumVersionClicked()
        {
            _eventManager.SendOnBoardingScreenDismissStore(
                SendOnBoardingScreenDismissStoreEnum.CloseButton
            );
        }
        
        /// <summary>
        /// Callback when the user tried to subscribe to the inapp
        /// </summary>
        public void OnPurchaseButtonClicked()
        {
            DisableInactivityPopupDisplay();
            
            _inAppManager.OnInAppsUnlockedDelegate -=
                OnInAppUnlockedOutsideOfOnBoarding;

            Precondition.CheckNotNull(_inAppToBuy, ErrorMessageCallStartOnBoarding);

            var inAppSelected = _inAppManager
                .Buy(_inAppToBuy, SubscriptionCallback);

            if (inAppSelected != null)
            {
                _eventManager.SendBuyClicked(SendBuyClickedEnum.OnBoarding, inAppSelected.ProductId,
                    inAppSelected.CurrencyCode, inAppSelected.Price);
            }
        }

        /// <summary>
        /// Retrieve whether or not the user should see the free premium version page
        /// </summary>
        /// <returns>
        /// True if the user is premium and has to see the free premium version page, false otherwise
        /// </returns>
        public bool DisplayFreePremiumVersion()
        {
            return _configStorage.GetUserConfig().Value;
        }

        /// <summary>
        /// Called by the manager when a subscription happens.
        /// </summary>
        /// <param name="result">
        /// Whether the subscription was successful or not
        /// </param>
        private void SubscriptionCallback(Payment.Result result)
        {
            if (result.IsSuccess)
            {
                _eventManager
                    .SendOnBoardingScreenDismissStore(
                        SendOnBoardingScreenDismissStoreEnum.BuyCompleted);
                LeaveOnBoarding();
            }
            else
            {
                if (!_displayedSplashStoreOnce)
                {
                    _eventManager.SendShowSplashStoreFrom4thOnBoardingSlide();
                    _inAppManager.OnInAppsUnlockedDelegate +=
                        OnInAppUnlockedOutsideOfOnBoarding;
                    _displayedSplashStoreOnce = true;
                    
                    _inHouseAdsManager.ShowInHouseAdsIfAppropriate(
                        InHouseDisplayFrom.StartApplication, ScreenTransitionOrientation.Bottom,
                        InHouseAdsPlacement.InternalStoreAd);
                }
            }
        }

        /// <summary>
        /// Set data to the in-app and display OnBoardingView
        /// </summary>
        private void DisplayInApp()
        {
            Precondition.CheckNotNull(_inAppToBuy, ErrorMessageCallStartOnBoarding);

            SubscriptionDetails subscriptionDetail =
                _inAppManager.GetSubscriptionDetails(_inAppToBuy);

            bool hasFreeTrial = subscriptionDetail.GetFreeTrialPeriod() > 0;
            var titleId = GetPurchaseSlideTitleIdFromFreeTrial(hasFreeTrial);

            var title = hasFreeTrial
                ? string.Format(_localizationManager.GetLocalizedValue(titleId),
                    subscriptionDetail.GetFreeTrialPeriod())
                : _localizationManager.GetLocalizedValue(titleId);

            var subTitleId =
                GetPurchaseSlideSubTitleIdAccordingToSubscriptionDuration(
                    subscriptionDetail.GetSubscriptionDuration(), hasFreeTrial);

            string formattedPrice = subscriptionDetail.GetLocalizedPriceString();
            
            string subTitle =
                string.Format(_localizationManager.GetLocalizedValue(subTitleId),
                    formattedPrice);

            _view.DisplayInAppInfos(title, subTitle);
        }

        /// <summary>
        /// Retrieve the internal ID of the localized OnBoarding purchase slide title According to
        /// whether or not the current subscription has a free trial.
        /// </summary>
        /// <param name="hasFreeTrial">
        /// Whether the In App to subscribed mentions a free trial.
        /// </param>
        /// <returns>
        /// Internal ID of the title of the onboarding purchase slide according to
        /// whether or not the current subscription has a free trial.
        /// </returns>
        private string GetPurchaseSlideTitleIdFromFreeTrial(bool hasFreeTrial)
        {
            return hasFreeTrial
                ? "carousel_title_free_trial"
                : "carousel_title_no_free_trial";
        }

        /// <summary>
        /// Retrieve the internal ID of the localized OnBoarding purchase slide subtitle according
        /// to the subscription duration.
        /// </summary>
        /// <param name="subTime">
        /// Time interval of the subscription
        /// </param>
        /// <param name="hasFreeTrial">
        /// Whether the In App to subscribed mentions a free trial.
        /// </param>
        /// <returns>
        /// Internal ID of the subtitle of the onboarding purchase slide according to
        /// the subscription duration.
        /// </returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// If the description does not match any known time interval (weekly, monthly, annually)
        /// </exception>
        private string GetPurchaseSlideSubTitleIdAccordingToSubscriptionDuration(
            SubscriptionDuration subTime, bool hasFreeTrial)
        {
            switch (subTime)
            {
                case SubscriptionDuration.Weekly:
                    return hasFreeTrial
                        ? "carousel_subtitle_price_per_week"
                        : "carousel_subtitle_price_per_week_2";
                case SubscriptionDuration.Monthly:
                    return hasFreeTrial
                        ? "carousel_subtitle_price_per_month"
                        : "carousel_subtitle_price_per_month_2";
                case SubscriptionDuration.Annually:
                    return hasFreeTrial
                        ? "carousel_subtitle_price_per_year"
                        : "carousel_subtitle_price_per_year_2";
                default:
                    throw new ArgumentOutOfRangeException(nameof(subTime), subTime, null);
            }
        }

        /// <summary>
        /// Leave the OnBoarding, and navigate back to whatever context was previously for the player.
        /// </summary>
        private void LeaveOnBoarding()
        {
            _inAppManager.OnInAppsUnlockedDelegate -=
                OnInAppUnlockedOutsideOfOnBoarding;

            _inactivityPopupManager.StopTimer();
            
            _onBoardingManager.MarkOnBoardingAsCompleted(true, true);
            _view.Leave();
            _drumsSceneLauncher.OnOnboardingOver();
        }

        /// <summary>
        /// Disable inactivity popup displaying and stop the timer.
        /// </summary>
        private void DisableInactivityPopupDisplay()
        {
            _displayedInactivityPopupOnce = true;
            _inactivityPopupManager.StopTimer();
        }

        /// <summary>
        /// Callback when an inapp is unlocked outside of the OnBoarding
        /// </summary>
        /// <param name="inappid">
        /// Unlocked inapp id
        /// </param>
        private void OnInAppUnlockedOutsideOfOnBoarding(string inappid)
        {
            LeaveOnBoarding();
        }

        /// <summary>
        /// Callback when any In App Model was loaded from Server
        /// </summary>
        private void OnInAppManagerInitialized()
        {
            DisplayInApp();
        }


        /// <summary>
        /// Called when inactivity popup must me displayed.
        /// </summary>
        private void OnInactivityPopupDisplayed()
        {
            DisableInactivityPopupDisplay();
        }

        /// <summary>
        /// Called each time focus change.
        /// </summary>
        private void FocusChangedEvent()
        {
            if (_applicationFocusManager.HasFocus())
            {
                ManageInactivityPopup();
            }
            else
            {
                _inactivityPopupManager.StopTimer();
            }
        }
    }
}
