/*
 * Analytics sender with one method per event. It covers onboarding steps, three store screens
 * (in-house, main and track), settings, drum selection, purchases, game reports, difficulty
 * changes, the rating popup, content errors, the free catalogue and notifications.
 */
using DrumsScripts.Store;

namespace DrumsScripts.Event
{
    public interface EventManager
    {
        /// <summary>
        /// Onboarding calls take no arguments, except the store dismissal, which gives its cause as
        /// a SendOnBoardingScreenDismissStoreEnum.
        /// </summary>
        void SendOnBoardingScreenOpen();
        void SendOnBoardingSecondSlideDisplayed();
        void SendOnBoardingThirdSlideDisplayed();
        void SendOnBoardingScreenCloseWithoutStore();
        void SendOnBoardingScreenDisplayStore();
        void SendOnBoardingScreenDismissStore(SendOnBoardingScreenDismissStoreEnum screenDismissStoreEnum);
        void SendOnBoardingInactivityPopupDisplay();
        void SendOnBoardingInactivityPopupClose();
        void SendOnboardingCompletionWithOnly4thSlide();
        void SendShowSplashStoreFrom4thOnBoardingSlide();

        /// <summary>
        /// The in-house store open takes no origin, unlike the main and track store opens, which
        /// take an origin string.
        /// </summary>
        void SendInHouseStoreScreenOpen();

        void SendInHouseStoreScreenDismiss(SendStoreScreenDismissEnum screenDismissEnum);

        /// <summary>
        /// Each after-subscription variant takes the purchased SKU string instead of a dismiss
        /// cause.
        /// </summary>
        void SendInHouseStoreScreenDismissAfterSubscription(string sku);

        void SendStoreScreenOpen(string origin);

        void SendStoreScreenDismiss(SendStoreScreenDismissEnum screenDismissEnum);

        void SendStoreScreenDismissAfterSubscription(string sku);

        void SendTrackStoreScreenOpen(string origin);

        void SendTrackStoreScreenDismiss(SendStoreScreenDismissEnum screenDismissEnum);

        void SendTrackStoreScreenDismissAfterSubscription(string sku);

        void SendSettingsScreenOpen();
        
        void SendSettingsFAQOpen();

        void SendDrumsSelectionOpened();

        void SendDrumSelected(string samplePackName);

        /// <summary>
        /// Price is a float sent next to a currency code string, and source names the screen where
        /// the buy was clicked.
        /// </summary>
        void SendBuyClicked(SendBuyClickedEnum source, string productId, string currencyCode, float price);

        /// <summary>
        /// Takes the transaction already serialized as a JSON string, while receipts are passed as
        /// a ReceiptEvent object.
        /// </summary>
        void SendInappTransaction(string jsonTranstaction);

        void SendInappReceipt(ReceiptEvent receiptEvent);

        void SendGameReport(EventGameReport eventGameReport);
        
        /// <summary>
        /// Written as Sheet.SheetDifficulty because this file imports only DrumsScripts.Store, and
        /// Sheet resolves to the DrumsScripts.Sheet namespace.
        /// </summary>
        void SendDifficultyUnlocked(Sheet.SheetDifficulty sheetDifficulty);

        void SendDifficultyChanged(Sheet.SheetDifficulty from, Sheet.SheetDifficulty to);

        void SendStartAppEvent();

        /// <summary>
        /// Rating outcomes split at 3 stars: a rating of 4 takes the above-3 call, and a rating of
        /// 3 takes the below-or-equal call.
        /// </summary>
        void SendCustomRatingPopupDisplayed();
        void SendCustomRatingPopupRateAbove3Stars();
        void SendCustomRatingPopupRateBelowOrEqual3Stars();
        void SendCustomRatingPopupClickNoThanks();
        
        void SendAdditionalContentSynchronizationError(string message);

        void SendSheetDownloaderError(string message);
        
        void SendFreeCatalogueOpened();
        
        void SendFreeCataloguePlayMusic();
        
        void SendNotificationClicked(string eventNotificationId);
    }
}
