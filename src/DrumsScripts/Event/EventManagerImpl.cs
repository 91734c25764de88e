/*
 * Turns app actions into analytics events. Each public Send method picks an EventTypeApp, converts
 * it to its wire name with StringValue, and passes that name and an optional string value to the
 * injected Sender. Enum arguments such as dismiss reasons, buy sources and difficulties are mapped
 * to fixed strings. Structured payloads are passed as JSON strings built with JsonUtility, an
 * object's own serializer or string concatenation. An unmapped enum value throws
 * ArgumentOutOfRangeException before anything is sent, and the sender is the only state kept.
 */
using System;
using DrumsScripts.Common;
using DrumsScripts.Store;
using DrumsScripts.Sheet;
using UnityEngine;

namespace DrumsScripts.Event
{
    public class EventManagerImpl : EventManager
    {
        /// <summary>
        /// The value defaults to an empty string, so events without a payload are sent with "".
        /// </summary>
        public interface Sender
        {
            void SendEvent(string eventType, string value = "");
        }

        /// <summary>
        /// Serialized by JsonUtility, so its field names become the JSON keys source, productId,
        /// currencyCode and price.
        /// </summary>
        [Serializable]
        private class ClickBuyEvent
        {
            public string source;
            public string productId;
            public string currencyCode;
            public float price;

            public ClickBuyEvent(string source, string productId, string currencyCode, float price)
            {
                this.source = source;
                this.productId = productId;
                this.currencyCode = currencyCode;
                this.price = price;
            }

            public string ToJsonString()
            {
                return JsonUtility.ToJson(this);
            }
        }

        private readonly Sender _sender;

        /// <summary>
        /// The sender must be non-null; every Send method calls it without a further check.
        /// </summary>
        public EventManagerImpl(Sender sender)
        {
            Precondition.CheckNotNull(sender);
            _sender = sender;
        }

        public void SendOnBoardingScreenOpen()
        {
            _sender.SendEvent(EventTypeApp.OnBoardingOpen.StringValue());
        }

        public void SendOnBoardingSecondSlideDisplayed()
        {
            _sender.SendEvent(EventTypeApp.OnBoardingSecondSlideDisplayed.StringValue());
        }

        public void SendOnBoardingThirdSlideDisplayed()
        {
            _sender.SendEvent(EventTypeApp.OnBoardingThirdSlideDisplayed.StringValue());
        }

        public void SendOnBoardingScreenCloseWithoutStore()
        {
            _sender.SendEvent(EventTypeApp.OnBoardingCloseToMainInterface.StringValue());
        }

        public void SendOnBoardingScreenDisplayStore()
        {
            _sender.SendEvent(EventTypeApp.OnBoardingSubscriptionSlideAppLaunchDisplay.StringValue());
        }

        /// <summary>
        /// Both reasons send the same event type and differ only in the value, BUY_COMPLETED or
        /// CLOSE_BUTTON.
        /// </summary>
        public void SendOnBoardingScreenDismissStore(SendOnBoardingScreenDismissStoreEnum screenDismissStoreEnum)
        {
            switch (screenDismissStoreEnum)
            {
                case SendOnBoardingScreenDismissStoreEnum.BuyCompleted:
                    _sender.SendEvent(EventTypeApp.OnBoardingSubscriptionSlideAppLaunchDismiss.StringValue(),
                        "BUY_COMPLETED");
                    break;
                case SendOnBoardingScreenDismissStoreEnum.CloseButton:
                    _sender.SendEvent(EventTypeApp.OnBoardingSubscriptionSlideAppLaunchDismiss.StringValue(),
                        "CLOSE_BUTTON");
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(screenDismissStoreEnum), screenDismissStoreEnum, null);
            }
        }

        public void SendOnBoardingInactivityPopupDisplay()
        {
            _sender.SendEvent(EventTypeApp.OnBoardingInactivityPopupDisplay.StringValue());
        }

        public void SendOnBoardingInactivityPopupClose()
        {
            _sender.SendEvent(EventTypeApp.OnBoardingInactivityPopupClose.StringValue());
        }

        public void SendOnboardingCompletionWithOnly4thSlide()
        {
            _sender.SendEvent(EventTypeApp.OnBoardingCompletionWithOnly4thSlideSeen.StringValue());
        }

        public void SendShowSplashStoreFrom4thOnBoardingSlide()
        {
            _sender.SendEvent(EventTypeApp.OnBoarding4thSlideShowSplashStore.StringValue());
        }

        public void SendInHouseStoreScreenOpen()
        {
            _sender.SendEvent(EventTypeApp.StoreSplashOpen.StringValue());
        }

        /// <summary>
        /// This method and the store and track-store dismiss methods share one conversion helper.
        /// Dismissals carrying a reason send the reason string, while the AfterSubscription
        /// variants send the SKU under the same event type.
        /// </summary>
        public void SendInHouseStoreScreenDismiss(SendStoreScreenDismissEnum screenDismissEnum)
        {
            string screenDismissEnumStringValue = ConvertSendStoreScreenDismissEnumToStringValue(screenDismissEnum);
            _sender.SendEvent(EventTypeApp.StoreSplashClose.StringValue(), screenDismissEnumStringValue);
        }

        /// <summary>
        /// The SKU is passed through unchanged as the value of the splash dismiss event.
        /// </summary>
        public void SendInHouseStoreScreenDismissAfterSubscription(string sku)
        {
            _sender.SendEvent(EventTypeApp.StoreSplashClose.StringValue(), sku);
        }

        /// <summary>
        /// The origin string is passed through unchanged as the event value.
        /// </summary>
        public void SendStoreScreenOpen(string origin)
        {
            _sender.SendEvent(EventTypeApp.StoreOpen.StringValue(), origin);
        }

        public void SendStoreScreenDismiss(SendStoreScreenDismissEnum screenDismissEnum)
        {
            string screenDismissEnumStringValue = ConvertSendStoreScreenDismissEnumToStringValue(screenDismissEnum);
            _sender.SendEvent(EventTypeApp.StoreClose.StringValue(), screenDismissEnumStringValue);
        }

        public void SendStoreScreenDismissAfterSubscription(string sku)
        {
            _sender.SendEvent(EventTypeApp.StoreClose.StringValue(), sku);
        }

        /// <summary>
        /// The track id is sent as the value of the track store open event.
        /// </summary>
        public void SendTrackStoreScreenOpen(string trackId)
        {
            _sender.SendEvent(EventTypeApp.TrackStoreOpen.StringValue(), trackId);
        }

        public void SendTrackStoreScreenDismiss(SendStoreScreenDismissEnum screenDismissEnum)
        {
            var screenDismissEnumStringValue = ConvertSendStoreScreenDismissEnumToStringValue(screenDismissEnum);
            _sender.SendEvent(EventTypeApp.TrackStoreClose.StringValue(), screenDismissEnumStringValue);
        }

        public void SendTrackStoreScreenDismissAfterSubscription(string sku)
        {
            _sender.SendEvent(EventTypeApp.TrackStoreClose.StringValue(), sku);
        }

        public void SendSettingsScreenOpen()
        {
            _sender.SendEvent(EventTypeApp.SettingsOpened.StringValue());
        }

        public void SendSettingsFAQOpen()
        {
            _sender.SendEvent(EventTypeApp.SettingsFAQOpened.StringValue());
        }

        public void SendDrumsSelectionOpened()
        {
            _sender.SendEvent(EventTypeApp.DrumSelectionOpened.StringValue());
        }

        /// <summary>
        /// The sample pack name is passed through unchanged as the event value.
        /// </summary>
        public void SendDrumSelected(string samplePackName)
        {
            _sender.SendEvent(EventTypeApp.FreeStyleDrumChanged.StringValue(), samplePackName);
        }

        /// <summary>
        /// OnBoarding maps to "INTRO_CAROUSEL", Store to "STORE" and InHouseAdsStore to
        /// "STORE_SPLASH". Any other source throws before an event is built.
        /// </summary>
        public void SendBuyClicked(SendBuyClickedEnum source, string productId, string currencyCode, float price)
        {
            string sourceString;
            switch (source)
            {
                case SendBuyClickedEnum.OnBoarding:
                    sourceString = "INTRO_CAROUSEL";
                    break;
                case SendBuyClickedEnum.Store:
                    sourceString = "STORE";
                    break;
                case SendBuyClickedEnum.InHouseAdsStore:
                    sourceString = "STORE_SPLASH";
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(source), source, null);
            }

            // For example, Store, "pack", "USD" and 4.99 serialize to
            // {"source":"STORE","productId":"pack","currencyCode":"USD","price":4.99}.
            var clickBuyEvent = new ClickBuyEvent(sourceString, productId, currencyCode, price);

            _sender.SendEvent(EventTypeApp.BuyClicked.StringValue(), clickBuyEvent.ToJsonString());
        }

        /// <summary>
        /// The transaction JSON is forwarded as given, without parsing.
        /// </summary>
        public void SendInappTransaction(string jsonTransaction)
        {
            _sender.SendEvent(EventTypeApp.InAppTransaction.StringValue(), jsonTransaction);
        }

        /// <summary>
        /// The receipt supplies its own JSON through ToJSONString.
        /// </summary>
        public void SendInappReceipt(ReceiptEvent receiptEvent)
        {
            _sender.SendEvent(EventTypeApp.InAppReceipt.StringValue(), receiptEvent.ToJSONString());
        }

        /// <summary>
        /// The report's whole JSON object becomes the event value.
        /// </summary>
        public void SendGameReport(EventGameReport eventGameReport)
        {
            _sender.SendEvent(EventTypeApp.GameReport.StringValue(), eventGameReport.ToJson());
        }
        
        /// <summary>
        /// Uses the same lowercase difficulty strings as EventGameReport.Create.
        /// </summary>
        public void SendDifficultyUnlocked(SheetDifficulty sheetDifficulty)
        {
            string sheetDifficultyString;

            switch (sheetDifficulty)
            {
                case SheetDifficulty.Easy:
                    sheetDifficultyString = "easy";
                    break;
                case SheetDifficulty.Medium:
                    sheetDifficultyString = "medium";
                    break;
                case SheetDifficulty.Hard:
                    sheetDifficultyString = "hard";
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(sheetDifficulty), sheetDifficulty, null);
            }

            _sender.SendEvent(EventTypeApp.DifficultyUnlocked.StringValue(), sheetDifficultyString);
        }
        
        /// <summary>
        /// Both difficulties are converted before sending, so an invalid value on either side sends
        /// nothing. Easy to Hard yields the payload {"from":"easy","to":"hard"}.
        /// </summary>
        public void SendDifficultyChanged(SheetDifficulty from, SheetDifficulty to)
        {
            string fromString;
            switch (from)
            {
                case SheetDifficulty.Easy:
                    fromString = "easy";
                    break;
                case SheetDifficulty.Medium:
                    fromString = "medium";
                    break;
                case SheetDifficulty.Hard:
                    fromString = "hard";
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(from), from, null);
            }

            string toString;
            switch (to)
            {
                case SheetDifficulty.Easy:
                    toString = "easy";
                    break;
                case SheetDifficulty.Medium:
                    toString = "medium";
                    break;
                case SheetDifficulty.Hard:
                    toString = "hard";
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(to), to, null);
            }

            _sender.SendEvent(EventTypeApp.DifficultyChanged.StringValue(),
                "{\"from\":\"" + fromString + "\",\"to\":\"" + toString + "\"}");
        }

        public void SendCustomRatingPopupDisplayed()
        {
            _sender.SendEvent(EventTypeApp.CustomRatingPopupDisplayed.StringValue());
        }

        /// <summary>
        /// Sent as "fill_stars_positive".
        /// </summary>
        public void SendCustomRatingPopupRateAbove3Stars()
        {
            _sender.SendEvent(EventTypeApp.CustomRatingPopupFillStarsPositive.StringValue());
        }

        /// <summary>
        /// Sent as "fill_stars_negative".
        /// </summary>
        public void SendCustomRatingPopupRateBelowOrEqual3Stars()
        {
            _sender.SendEvent(EventTypeApp.CustomRatingPopupFillStarsNegative.StringValue());
        }

        public void SendCustomRatingPopupClickNoThanks()
        {
            _sender.SendEvent(EventTypeApp.CustomRatingPopupClickNoThanks.StringValue());
        }

        public void SendStartAppEvent()
        {
            _sender.SendEvent(EventTypeApp.AppStart.StringValue());
        }

        /// <summary>
        /// The error message is passed through unchanged as the event value.
        /// </summary>
        public void SendAdditionalContentSynchronizationError(string message)
        {
            _sender.SendEvent(EventTypeApp.AdditionalContentSynchronizationError.StringValue(), message);
        }

        public void SendSheetDownloaderError(string message)
        {
            _sender.SendEvent(EventTypeApp.SheetDownloaderError.StringValue(), message);
        }

        public void SendFreeCatalogueOpened()
        {
            _sender.SendEvent(EventTypeApp.FreeCatalogueOpen.StringValue());
        }

        public void SendFreeCataloguePlayMusic()
        {
            _sender.SendEvent(EventTypeApp.FreeCataloguePlayMusic.StringValue());
        }
        
        /// <summary>
        /// The notification id becomes the event value.
        /// </summary>
        public void SendNotificationClicked(string eventNotificationId)
        {
            _sender.SendEvent(EventTypeApp.LocalNotificationClicked.StringValue(), eventNotificationId);
        }

        /// <summary>
        /// Only CloseButton and RestoreSuccess have strings; any other value throws.
        /// </summary>
        private static string ConvertSendStoreScreenDismissEnumToStringValue(
            SendStoreScreenDismissEnum screenDismissEnum)
        {
            switch (screenDismissEnum)
            {
                case SendStoreScreenDismissEnum.CloseButton:
                    return "CLOSE_BUTTON";
                case SendStoreScreenDismissEnum.RestoreSuccess:
                    return "RESTORE_SUCCESS";
                default:
                    throw new ArgumentOutOfRangeException(nameof(screenDismissEnum), screenDismissEnum, null);
            }
        }
    }
}
