/*
 * Lists the analytics event kinds and gives each one the snake_case name sent to the sender. The
 * StringValue extension is the only translation, so a new member needs a matching case there or
 * StringValue throws. Wire names do not always follow member names: OnBoardingOpen is sent as
 * "intro_carousel_display" and StoreSplashOpen as "subscription_splash_display".
 */
namespace DrumsScripts.Event
{
    /// <summary>
    /// Members have no explicit values, so their underlying integers follow declaration order, and
    /// inserting or reordering members shifts them.
    /// </summary>
    public enum EventTypeApp
    {
        AdvertisingId,
        InappPurchased,

        AdRequested,
        AdDisplayed,

        GameReport,

        // onBoarding screen 
        OnBoardingOpen,
        OnBoardingSecondSlideDisplayed,
        OnBoardingThirdSlideDisplayed,
        OnBoardingCloseToMainInterface,
        OnBoardingSubscriptionSlideAppLaunchDisplay,
        /// <summary>
        /// EventManagerImpl sends this event with the value BUY_COMPLETED or CLOSE_BUTTON.
        /// </summary>
        OnBoardingSubscriptionSlideAppLaunchDismiss,
        /// <summary>
        /// On the wire this is "intro_carousel_skipped".
        /// </summary>
        OnBoardingCompletionWithOnly4thSlideSeen,
        OnBoarding4thSlideShowSplashStore,
        OnBoardingInactivityPopupDisplay,
        OnBoardingInactivityPopupClose,

        // store screen
        StoreOpen,
        /// <summary>
        /// Sent with a dismiss reason or, after a subscription, with the purchased SKU.
        /// </summary>
        StoreClose,

        // in house store screen
        StoreSplashOpen,
        /// <summary>
        /// Shares its value convention with StoreClose: a dismiss reason, or the SKU after a
        /// subscription.
        /// </summary>
        StoreSplashClose,

        BuyClicked,
        InAppTransaction,
        InAppReceipt,

        DifficultyUnlocked,
        /// <summary>
        /// Its value is a small JSON object holding the previous and new difficulty.
        /// </summary>
        DifficultyChanged,
        
        CustomRatingPopupDisplayed,
        /// <summary>
        /// EventManagerImpl sends this for ratings of three stars or fewer.
        /// </summary>
        CustomRatingPopupFillStarsNegative,
        /// <summary>
        /// EventManagerImpl sends this for ratings above three stars.
        /// </summary>
        CustomRatingPopupFillStarsPositive,
        CustomRatingPopupClickNoThanks,

        AppStart,
        
        AdditionalContentSynchronizationError,
        
        SheetDownloaderError,
        
        SettingsOpened,
        SettingsFAQOpened,
        
        FreeCatalogueOpen,
        FreeCataloguePlayMusic,
        
        LocalNotificationClicked,
        
        TrackStoreOpen,
        TrackStoreClose,
        
        DrumSelectionOpened,
        FreeStyleDrumChanged,
    }

    // ReSharper disable once InconsistentNaming
    internal static class EventTypeExtensions
    {
        /// <summary>
        /// Every member declared above has a case. Only a value outside the enum, such as an
        /// unchecked integer cast, reaches the default branch.
        /// </summary>
        internal static string StringValue(this EventTypeApp type)
        {
            switch (type)
            {
                case EventTypeApp.AdvertisingId:
                    return "advertising_id";
                case EventTypeApp.InappPurchased:
                    return "inapp_purchased";
                case EventTypeApp.AdRequested:
                    return "ad_requested";
                case EventTypeApp.AdDisplayed:
                    return "ad_displayed";
                case EventTypeApp.GameReport:
                    return "game_report";
                case EventTypeApp.OnBoardingOpen:
                    return "intro_carousel_display";
                case EventTypeApp.OnBoardingSecondSlideDisplayed:
                    return "intro_carousel_display_second_slide";
                case EventTypeApp.OnBoardingThirdSlideDisplayed:
                    return "intro_carousel_display_third_slide";
                case EventTypeApp.OnBoardingCloseToMainInterface:
                    return "last_carousel_slide_close_to_main_interface";
                case EventTypeApp.OnBoardingSubscriptionSlideAppLaunchDisplay:
                    return "subscription_slide_app_launch_display";
                case EventTypeApp.OnBoardingSubscriptionSlideAppLaunchDismiss:
                    return "subscription_slide_app_launch_dismiss";
                case EventTypeApp.OnBoardingCompletionWithOnly4thSlideSeen:
                    return "intro_carousel_skipped";
                case EventTypeApp.OnBoarding4thSlideShowSplashStore:
                    return "intro_carousel_continue_limited_show_splashstore";
                case EventTypeApp.OnBoardingInactivityPopupDisplay:
                    return "intro_carousel_inactivity_popup_display";
                case EventTypeApp.OnBoardingInactivityPopupClose:
                    return "intro_carousel_inactivity_popup_close";
                case EventTypeApp.StoreOpen:
                    return "store_display";
                case EventTypeApp.StoreClose:
                    return "store_dismiss";
                case EventTypeApp.StoreSplashOpen:
                    return "subscription_splash_display";
                case EventTypeApp.StoreSplashClose:
                    return "subscription_splash_dismiss";
                case EventTypeApp.BuyClicked:
                    return "user_click_buy";
                case EventTypeApp.InAppTransaction:
                    return "inapp_transaction";
                case EventTypeApp.InAppReceipt:
                    return "inapp_receipt";
                case EventTypeApp.DifficultyUnlocked:
                    return "difficulty_unlocked";
                case EventTypeApp.DifficultyChanged:
                    return "difficulty_changed";
                case EventTypeApp.CustomRatingPopupDisplayed:
                    return "custom_rating_popup_displayed";
                case EventTypeApp.CustomRatingPopupFillStarsNegative:
                    return "fill_stars_negative";
                case EventTypeApp.CustomRatingPopupFillStarsPositive:
                    return "fill_stars_positive";
                case EventTypeApp.CustomRatingPopupClickNoThanks:
                    return "custom_rating_popup_click_no_thanks";
                case EventTypeApp.AppStart:
                    return "application_start";
                case EventTypeApp.AdditionalContentSynchronizationError:
                    return "additional_content_sync_error";
                case EventTypeApp.SheetDownloaderError:
                    return "sheet_downloader_error";
                case EventTypeApp.SettingsOpened:
                    return "popup_settings_open";
                case EventTypeApp.SettingsFAQOpened:
                    return "popup_settings_faq";
                case EventTypeApp.FreeCatalogueOpen:
                    return "free_catalogue_open";
                case EventTypeApp.FreeCataloguePlayMusic:
                    return "free_catalogue_play_music";
                case EventTypeApp.LocalNotificationClicked:
                    return "local_notification_clicked";
                case EventTypeApp.TrackStoreOpen:
                    return "track_store_open";
                case EventTypeApp.TrackStoreClose:
                    return "track_store_dismiss";
                case EventTypeApp.DrumSelectionOpened:
                    return "drum_selection_screen_opened";
                case EventTypeApp.FreeStyleDrumChanged:
                    return "drum_selection_freestyle_changed";
                default:
                    // This throws a plain System.Exception, unlike the ArgumentOutOfRangeException
                    // thrown by the mappers in EventManagerImpl.
                    throw new System.Exception("Unknown EventType");
            }
        }
    }
}
