/*
 * Event type names, plus the enums that qualify some EventManager calls.
 */
namespace DrumsScripts.Event
{
    /// <summary>
    /// Internal, with no explicit values, so each member's number is its position from 0:
    /// AdvertisingId is 0 and GameReport is 4. Inserting or reordering members shifts every later
    /// number.
    /// </summary>
    enum EventTypeApp
    {
        AdvertisingId,
        InappPurchased,
        AdRequested,
        AdDisplayed,
        GameReport,
        OnBoardingOpen,
        OnBoardingSecondSlideDisplayed,
        OnBoardingThirdSlideDisplayed,
        OnBoardingCloseToMainInterface,
        OnBoardingSubscriptionSlideAppLaunchDisplay,
        OnBoardingSubscriptionSlideAppLaunchDismiss,
        OnBoardingCompletionWithOnly4thSlideSeen,
        OnBoarding4thSlideShowSplashStore,
        OnBoardingInactivityPopupDisplay,
        OnBoardingInactivityPopupClose,
        StoreOpen,
        StoreClose,
        TrackStoreOpen,
        TrackStoreClose,
        StoreSplashOpen,
        StoreSplashClose,
        DrumSelectionOpened,
        FreeStyleDrumChanged,
        BuyClicked,
        InAppTransaction,
        InAppReceipt,
        DifficultyUnlocked,
        DifficultyChanged,
        AppStart,
        CustomRatingPopupDisplayed,
        CustomRatingPopupFillStarsNegative,
        CustomRatingPopupFillStarsPositive,
        CustomRatingPopupClickNoThanks,
        AdditionalContentSynchronizationError,
        SheetDownloaderError,
        SettingsOpened,
        SettingsFAQOpened,
        FreeCatalogueOpen,
        FreeCataloguePlayMusic,
        LocalNotificationClicked
    }

    /// <summary>
    /// Where a buy click came from, passed to SendBuyClicked.
    /// </summary>
    public enum SendBuyClickedEnum
    {
        OnBoarding,
        Store,
        InHouseAdsStore
    }
    
    /// <summary>
    /// Why the onboarding store closed: a completed purchase or the close button.
    /// </summary>
    public enum SendOnBoardingScreenDismissStoreEnum
    {
        BuyCompleted,
        CloseButton
    }

    /// <summary>
    /// Dismiss cause shared by the in-house, main and track store dismiss calls.
    /// </summary>
    public enum SendStoreScreenDismissEnum
    {
        CloseButton,
        RestoreSuccess
    }
}
