/*
 * Checks the store, the track store, rewarded sheets, ad consent and in-house ads from the
 * catalogue, where no buy or restore ends paid. EventLog registers with the game event sender when
 * built and records each event's type. A test therefore builds it right before the steps it checks
 * and compares the filtered list, in order, at the end. Screens are checked through Session.Screen
 * dumps, and kept answers through files in the session's data path.
 */
using System.Collections.Generic;
using System.IO;
using BRAROTIA.GameEvent;
using DrumsHost;
using DrumsScripts.DrumsScene;
using DrumsServer;
using UnityEngine.Networking;
using Xunit;

namespace DrumsTests.Jobs
{
    public class StoreTests
    {
        // The game events' types, as the sender hands them to its interceptors.
        public class EventLog : EventInterceptor
        {
            /// <summary>
            /// Event types in the order they were intercepted, repeats kept.
            /// </summary>
            public readonly List<string> Types = new List<string>();

            public EventLog()
            {
                // Events sent before construction are never recorded.
                GameEventSender.Instance().AddInterceptor(this);
            }

            public void Intercept(Event.Builder builder)
            {
                // The type is the event_type entry of the builder's _stringFields; a builder
                // without it makes the indexer throw KeyNotFoundException.
                Types.Add(((Dictionary<string, string>)Blank.Get(builder, "_stringFields"))["event_type"]);
            }

            /// <summary>
            /// Keeps the order and repeats of the listed types and drops every other type.
            /// </summary>
            public List<string> Of(params string[] types) => Types.FindAll(t => System.Array.IndexOf(types, t) >= 0);
        }

        [Fact]
        public void StoreShowsPricesAndEveryBuyOrRestoreEndsUnpaidWithTheStoreStillShown()
        {
            using var session = Session.AtCatalogue();
            var events = new EventLog();
            session.Run("click CatalogueRowStoreViewBehaviour.OnButtonClicked", "wait 1");
            var screen = session.Screen();
            Assert.Contains("purchaseButtonWeekSubtitleText=Free trial, then $7.99 per week", screen);
            Assert.Contains("purchaseButtonOneMonthPriceText=$12.99", screen);
            // The six-month offer shows its current price beside a struck-through full price.
            Assert.Contains("purchaseButtonSixMonthCurrentPriceText=$39.99 | purchaseButtonSixMonthRealPriceText=<s>77.94 USD</s>", screen);
            Assert.Contains("purchaseButtonLifetimePriceText=$49.99", screen);

            // Each buy button and then restore run in turn; none may unlock anything or leave the
            // loader up.
            foreach (var buy in new[] { "Week", "OneMonth", "SixMonth", "Lifetime" })
            {
                session.Run("click StoreScreen.OnPurchaseButton" + buy + "Clicked", "wait 1");
            }
            session.Run("click StoreScreen.OnRestoreButtonClicked", "wait 1");
            screen = session.Screen();
            Assert.Contains("[StoreScreen]", screen);
            Assert.DoesNotContain("[ScreenBehaviour]", screen); // the loader
            // No unlocked-iaps file in the data path means nothing was recorded as bought.
            Assert.False(File.Exists(Path.Combine(session.DataPath, "unlocked-iaps")));

            // Leaving, reopening from the catalogue's store button and leaving again adds a second
            // display and dismiss pair.
            session.Run("back", "wait 1", "click CatalogueScreen.OnStoreButtonClicked", "wait 1", "back", "wait 1");
            Assert.DoesNotContain("[StoreScreen]", session.Screen());
            // One user_click_buy per buy button; restore adds none of these three types.
            Assert.Equal(new[] { "store_display", "user_click_buy", "user_click_buy", "user_click_buy", "user_click_buy", "store_dismiss", "store_display", "store_dismiss" },
                events.Of("store_display", "user_click_buy", "store_dismiss"));
        }

        [Fact]
        public void VipSheetOpensTheTrackStoreWhoseBuyEndsUnpaid()
        {
            using var session = Session.AtCatalogue();
            var events = new EventLog();
            // Premium Fill opens the track store rather than the difficulty screen.
            session.Run("click CatalogueRowSheetViewBehaviour.OnPlayClicked @Premium Fill", "wait 1");
            Assert.Contains("[TrackStoreScreen] | androidTosText=The subscription renews automatically unless cancelled at least 24 hours before the end of the period. Manage it in your store account. | purchaseButtonTrialText=Start your free trial | purchaseButtonPriceText=Free trial, then $7.99 per week | trackTitle=Premium Fill | trackStyle=Metal", session.Screen());
            session.Run("click TrackStoreScreen.OnPurchaseButtonClicked", "wait 1");
            Assert.Contains("[TrackStoreScreen]", session.Screen());
            Assert.DoesNotContain("[ScreenBehaviour]", session.Screen());
            session.Run("back", "wait 1");
            Assert.DoesNotContain("[TrackStoreScreen]", session.Screen());
            Assert.Equal(new[] { "track_store_open", "user_click_buy", "track_store_dismiss" }, events.Of("track_store_open", "user_click_buy", "track_store_dismiss"));
        }

        [Fact]
        public void RewardedSheetPlaysTheRewardVideoThenOpensDifficultySelectionOrSaysThereIsNoInternet()
        {
            using var session = Session.AtCatalogue();
            var events = new EventLog();
            // With the network off the rewarded sheet shows the no-internet popup instead of a
            // video.
            session.Run("network off", "click CatalogueRowSheetViewBehaviour.OnPlayClicked @Bonus Groove", "wait 1");
            Assert.Contains("popup: No internet connection", session.Screen());
            // After OK and network on, the same click is checked with no wait in between.
            session.Run("popup OK", "network on", "click CatalogueRowSheetViewBehaviour.OnPlayClicked @Bonus Groove");
            Assert.Contains("[ScreenBehaviour]", session.Screen()); // the loader while the video loads
            session.Run("wait 1");
            Assert.Contains("[DifficultySelectionScreenBehaviour] | title=Bonus Groove", session.Screen());
            Assert.DoesNotContain("[ScreenBehaviour]", session.Screen());
            // The reward video's showing is logged as ad_displayed.
            Assert.Contains("ad_displayed", events.Types);
        }

        [Fact]
        public void ARewardVideoThatFailsToPlayHidesTheLoaderAndOpensNothing()
        {
            using var session = Session.AtCatalogue();
            session.Run("click ConsentDeclineButton", "wait 1"); // the reward video is preloaded
            // The placement is looked up by name to get the id the ad library knows it by.
            var placement = BRAROTIA.Ads.BRAROTIAMoPubWrapper.Instance().PlacementsContainer.GetPlacementWithName("DrumsBrarotiaRewardVideoPlacement");
            MoPubAndroid.ShowRewardedVideo(placement.GetPlacementId()); // the ad network no longer holds it
            // Play on Bonus Groove then has no video: the loader must be gone and the difficulty
            // screen must not open.
            session.Run("wait 1", "click CatalogueRowSheetViewBehaviour.OnPlayClicked @Bonus Groove", "wait 1");
            Assert.DoesNotContain("[ScreenBehaviour]", session.Screen());
            Assert.DoesNotContain("[DifficultySelectionScreenBehaviour]", session.Screen());
        }

        [Fact]
        public void ConsentDialogAsksANonSubscriberOnceAndTheAnswerIsKept()
        {
            using var session = Session.AtCatalogue();
            // A non-subscriber's first session reaches the catalogue with the consent dialog open.
            Assert.Contains("[BRAROTIAConsentDialog]", session.Screen());
            var consent = DrumsSceneGraph.GetExternalAdsConsentWrapper();
            session.Run("click ConsentDeclineButton", "wait 1");
            Assert.DoesNotContain("[BRAROTIAConsentDialog]", session.Screen());
            // Declining sets the ad library's status to Denied, writes it to mopub-consent.txt and
            // stops the dialog from being due again.
            Assert.Equal(MoPubBase.Consent.Status.Denied, MoPubAndroid.CurrentConsentStatus);
            Assert.Equal("Denied", File.ReadAllText(Path.Combine(session.DataPath, "mopub-consent.txt")));
            Assert.False(consent.ShouldShowConsentDialog());

            // A second session also gets the dialog; accepting writes Consented to its own data
            // path.
            using var accepting = Session.AtCatalogue();
            accepting.Run("click ConsentAcceptButton", "wait 1");
            Assert.DoesNotContain("[BRAROTIAConsentDialog]", accepting.Screen());
            Assert.Equal("Consented", File.ReadAllText(Path.Combine(accepting.DataPath, "mopub-consent.txt")));
        }

        [Fact]
        public void InHouseAdsShowTheStoreOfferAtStartThenAnInterstitialNotWithin30Seconds()
        {
            using var server = new GameServer();
            server.PriceVariations = new[] { "subscription.weekly.07.04.99" };
            server.Start();
            try
            {
                using var session = new Session(configure: o => o.Server = server.Url);
                // Three Next clicks reach the purchase page; the log starts only after them.
                session.Run("wait 8", "click NextButton", "wait 1", "click NextButton", "wait 1", "click NextButton", "wait 1");
                var events = new EventLog();
                session.Run("click OnBoardingScreenBehavior.OnContinueWithLimitedVersionClicked", "wait 1");
                Assert.Contains("[InHouseAdsScreen] | startSubTrial=7-day free trial", session.Screen());
                // Starting the trial ends unpaid and leaves the offer shown until back.
                session.Run("click InHouseAdsScreen.OnStartFreeTrialButtonClicked", "wait 1");
                Assert.Contains("[InHouseAdsScreen]", session.Screen());
                session.Run("back", "wait 1");
                Assert.DoesNotContain("[InHouseAdsScreen]", session.Screen());

                // Back on the onboarding's last page: continue leaves it. A tutorial game first; then a normal game left from pause within 30 s of the offer, and again later.
                session.Run("click OnBoardingScreenBehavior.OnContinueWithLimitedVersionClicked", "wait 3");
                // This game is left from pause about 10 s after the offer was shown.
                session.Run("click CatalogueRowSheetViewBehaviour.OnPlayClicked @Basic Beat", "wait 1", "click DifficultySelectionScreenBehaviour.OnEasyClicked",
                    "wait 2", "back", "wait 1", "click PauseScreen.OnCatalogueClicked", "wait 1");
                // The next two games open about 13 s and 38 s after the offer and are left from
                // pause, so only the second comes more than 30 s after it; one ad_displayed is
                // expected.
                foreach (var wait in new[] { "wait 2", "wait 20" })
                {
                    session.Run(wait, "click CatalogueRowSheetViewBehaviour.OnPlayClicked @Basic Beat", "wait 1", "click DifficultySelectionScreenBehaviour.OnEasyClicked",
                        "wait 2", "back", "wait 1", "click PauseScreen.OnCatalogueClicked", "wait 1");
                }
                // The first show waits for the screen's Start, which shows it again through the store offer's Show().
                Assert.Equal(new[] { "subscription_splash_display", "subscription_splash_display", "user_click_buy", "ad_displayed" },
                    events.Of("subscription_splash_display", "user_click_buy", "ad_displayed"));
                // The count kept in the data path must read 2 after these shows.
                Assert.Equal("2", File.ReadAllText(Path.Combine(session.DataPath, "in-house-number-of-ads-shown")));
            }
            finally
            {
                // With no Dispose in this class, the request override is cleared here whether or
                // not the asserts pass.
                UnityWebRequest.ServerOverride = null;
            }
        }
    }
}
