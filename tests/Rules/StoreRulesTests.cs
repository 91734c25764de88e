/*
 * Drives the store, subscription A/B, in-house ad and rewarded-ad logic through three kinds of
 * setup: a full Session run by host commands, a local GameServer that answers the game's requests,
 * and Fake<T> objects. Each Fake's handler answers calls by method name, and its Calls list
 * records what was called with which arguments. Several tests capture the callbacks the code
 * passes to ExternalAdsWrapper.LoadContent and DisplayContent, then invoke them by hand to play
 * the ad SDK's answers in a chosen order. Tests that set static overrides, such as the request
 * server or paid purchasing, reset them in finally blocks so later tests start without them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using BRAROTIA.Ads;
using DrumsScripts.Ads;
using DrumsScripts.ApplicationPackage;
using DrumsScripts.InHouseAds;
using DrumsScripts.Reward;
using DrumsScripts.Sample;
using DrumsScripts.Screen;
using DrumsScripts.Sheet;
using DrumsScripts.Store;
using DrumsScripts.SubscriptionAbTest;
using DrumsServer;
using UnityEngine.Networking;
using UnityEngine.Purchasing;
using Xunit;

namespace DrumsTests.Rules
{
    public class StoreRulesTests
    {
        [Fact]
        public void SkusGiveTheirDurationTrialAndPriceAndAnUnknownSkuThrows()
        {
            using var session = new Session();
            // Two seconds of game time pass before the in-app manager is taken from the
            // application graph.
            session.Run("wait 2");
            var inApp = ApplicationGraph.GetInAppManager();
            // In each case the expected trial and price match the sku's last number groups; for
            // example, weekly.07.04.99 gives Weekly, 7 days and $4.99. The last sku has no such
            // groups and gets Unknown, no trial and an empty price.
            var cases = new (string Sku, SubscriptionDuration Duration, int Trial, string Price)[]
            {
                ("gplay.com.brarotia.drum.subscription.weekly.07.04.99", SubscriptionDuration.Weekly, 7, "$4.99"),
                ("gplay.com.brarotia.drum.subscription.monthly.00.12.99", SubscriptionDuration.Monthly, 0, "$12.99"),
                ("gplay.com.brarotia.drum.subscription.biannually.00.39.99", SubscriptionDuration.Biannually, 0, "$39.99"),
                ("gplay.com.brarotia.drum.subscription.annually.07.79.99", SubscriptionDuration.Annually, 7, "$79.99"),
                ("gplay.com.brarotia.drum.nonconsumable.00.49.99", SubscriptionDuration.Unknown, 0, "$49.99"),
                ("googleplay.com.brarotia.drum.weeklypremiumsub", SubscriptionDuration.Unknown, 0, "")
            };
            foreach (var (sku, duration, trial, price) in cases)
            {
                var details = inApp.GetSubscriptionDetails(sku);
                // Comparing one tuple shows all three fields together when a case fails.
                Assert.Equal((duration, trial, price), (details.GetSubscriptionDuration(), details.GetFreeTrialPeriod(), details.GetLocalizedPriceString()));
            }
            // This is the weekly sku that the A/B test below offers as its second variation.
            // Assert.Throws demands exactly Exception, so a derived exception type would fail this
            // check.
            Assert.Throws<Exception>(() => inApp.GetSubscriptionDetails("gplay.com.brarotia.drum.subscription.weekly.01.02.99"));
        }

        [Fact]
        public void OnlyAnAbTestSkuOfThisStoreReplacesTheDefaultSku()
        {
            using var server = new GameServer();
            server.Start();
            try
            {
                // The session is pointed at the local server, so the A/B request made below is
                // answered from PriceVariations.
                using var session = new Session(configure: o => o.Server = server.Url);
                session.Run("wait 2");
                // The saved result's path is a private static field, read by reflection so each
                // case can delete it.
                var savedResult = (string)typeof(SubscriptionAbTestRepositoryImpl)
                    .GetField("SubscriptionAbTestResultFilePath", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                foreach (var (variation, expected) in new[]
                         {
                             ("subscription.weekly.07.04.99", "gplay.com.brarotia.drum.subscription.weekly.07.04.99"),
                             ("subscription.weekly.01.02.99", "gplay.com.brarotia.drum.subscription.weekly.07.07.99")
                         })
                {
                    // Deleting it means the next manager has no saved answer from the previous
                    // case to start from.
                    File.Delete(savedResult);
                    server.PriceVariations = new[] { variation };
                    // Each case gets a new manager, a callback that records the answer, and one
                    // second of game time for the server to reply.
                    var manager = new SubscriptionAbTestModule().ProvideSubscriptionAbTestManager();
                    var answered = false;
                    manager.Request(() => answered = true);
                    session.Run("wait 1");
                    Assert.True(answered);
                    Assert.Equal(expected, manager.GetSku());
                    // EndsWith tells the two cases apart. The first expected sku ends with its
                    // variation, so a result must be kept. The second falls back to the default
                    // weekly.07.07.99 and must keep no result.
                    Assert.Equal(expected.EndsWith(variation), manager.GetResult() != null);
                }
            }
            finally
            {
                // The static override is cleared even when an assertion fails, so later tests send
                // no requests to this server, which the using disposes.
                UnityWebRequest.ServerOverride = null;
            }
        }

        [Fact]
        public void InHouseAdsSkipSubscribersUnreadyStoreOffersAndRepeatsWithin30Seconds()
        {
            // now is the clock the manager reads through its time function; the test moves it by
            // hand to cross the 30-second limit.
            var now = 100f;
            var subscribed = false;
            var deployed = false;
            // The storage reports three ads already shown, so the two shows below must write 3 + 2
            // = 5.
            var storage = Fake<InHouseAdsStorage>.Make((m, a) => m == "ReadNumberOfAdsShown" ? 3 : null);
            var screens = Fake<ScreenManager>.Make();
            var inApp = Fake<InAppManager>.Make((m, a) => m switch
            {
                "IsSubscribe" => subscribed,
                "GetStatus" => InAppManagerStatus.Initialized,
                _ => null
            });
            var status = Fake<ApplicationStatusHolder>.Make((m, a) => m == "IsDeployed" ? deployed : null);
            var manager = new InHouseAdsManagerPersistent(storage.It, screens.It, () => now, inApp.It, status.It);

            // Not deployed at t = 100, so the ad is refused and nothing is counted.
            Assert.False(manager.ShowInHouseAdsIfAppropriate(InHouseDisplayFrom.StartApplication, ScreenTransitionOrientation.Bottom, InHouseAdsPlacement.InternalStoreAd));
            deployed = true;
            // Once deployed, the ad is shown as the internal store ad at t = 100.
            Assert.True(manager.ShowInHouseAdsIfAppropriate(InHouseDisplayFrom.StartApplication, ScreenTransitionOrientation.Bottom, InHouseAdsPlacement.InternalStoreAd));
            now += 29f;
            // At t = 129, only 29 s after the last show, the ad is refused as a repeat.
            Assert.False(manager.ShowInHouseAdsIfAppropriate(InHouseDisplayFrom.ResultScreen));
            now += 1f;
            // At t = 130, exactly 30 s later, it is shown again, as the external interstitial,
            // with no placement passed.
            Assert.True(manager.ShowInHouseAdsIfAppropriate(InHouseDisplayFrom.ResultScreen));
            now += 60f;
            subscribed = true;
            // At t = 190 the limit is long past, but a subscriber gets no ad.
            Assert.False(manager.ShowInHouseAdsIfAppropriate(InHouseDisplayFrom.StartApplication));

            // Only the two accepted shows reach the screen manager, in this order.
            Assert.Equal(new object[] { InHouseAdsPlacement.InternalStoreAd, InHouseAdsPlacement.ExternalInterstitialAd },
                screens.Calls.FindAll(c => c.Method == "ShowInHouseAds").ConvertAll(c => c.Args[0]));
            // FindLast takes the count from the latest write.
            Assert.Equal(5, storage.Calls.FindLast(c => c.Method == "WriteNumberOfAdsShown").Args[0]);
        }

        [Fact]
        public void InHouseInterstitialListensForBackClosesWhenItsAdFailsToLoadAndAFailedPreloadClosesNothing()
        {
            var loads = new List<Action<PlacementLoadingState>>();
            // Each LoadContent call's third argument is its loading callback; keeping them in call
            // order lets the test answer each load by index.
            var ads = Fake<ExternalAdsWrapper>.Make((m, a) =>
            {
                if (m == "LoadContent") loads.Add((Action<PlacementLoadingState>)a[2]);
                return null;
            });
            var view = Fake<InHouseAdsView>.Make();
            var input = Fake<DrumsScripts.GlobalInput.GlobalInputManager>.Make();
            // The first load, loads[0], is made while the presenter is being built, before any
            // Show.
            var presenter = new InHouseAdsPresenter(view.It, Fake<DrumsScripts.Event.EventManager>.Make().It, Fake<InAppManager>.Make().It,
                Fake<SubscriptionAbTestManager>.Make().It, Fake<DrumsScripts.i18n.LocalizationManager>.Make().It, ads.It,
                Fake<DrumsScripts.Devices.DeviceManager>.Make().It, input.It);

            loads[0](PlacementLoadingState.Failure); // the preload, the screen not shown
            presenter.Show(InHouseAdsPlacement.ExternalInterstitialAd);
            presenter.OnScreenShown();
            // Show and OnScreenShown led to the second load. A Loading answer leaves the screen
            // up.
            loads[1](PlacementLoadingState.Loading);
            Assert.DoesNotContain(view.Calls, c => c.Method == "HideScreen");
            // SDKNotInitialized for the shown ad hides the screen. Single also proves that the
            // failed preload hid nothing.
            loads[1](PlacementLoadingState.SDKNotInitialized);
            Assert.Single(view.Calls, c => c.Method == "HideScreen");
            // Args[0] == presenter compares references, so the presenter itself must be the
            // registered back listener.
            Assert.Contains(input.Calls, c => c.Method == "AddOnBackPressedListeners" && c.Args[0] == presenter);
        }

        [Fact]
        public void RewardIsGrantedOnlyWhenTheLoadedVideoRewardsAndTheNextOneIsPreloaded()
        {
            var loaded = new List<Action<PlacementLoadingState>>();
            var closed = new List<Action<PlacementInteractionState>>();
            // LoadContent's callback is argument 2 and DisplayContent's closing callback is
            // argument 3; both lists index them in call order.
            var ads = Fake<ExternalAdsWrapper>.Make((m, a) =>
            {
                if (m == "LoadContent") loaded.Add((Action<PlacementLoadingState>)a[2]);
                if (m == "DisplayContent") closed.Add((Action<PlacementInteractionState>)a[3]);
                return null;
            });
            var rewards = new RewardManagerImpl(ads.It);
            var sheet = new Sheet("bonus_groove", new List<SheetStep>(), new List<SheetStep>(), new List<SheetStep>(), 1f,
                "Bonus Groove", "Electro", SheetType.Rewarded, SamplePackId.SamplePackIdElectro, "acc", "prev");
            var results = new List<string>();

            rewards.RequestReward(sheet, (s, ok) => results.Add(s.GetId() + ":" + ok));
            loaded[0](PlacementLoadingState.Loading);
            loaded[0](PlacementLoadingState.Loaded);
            // Loaded started the display and gave closed[0]. Clicked yields no result, and
            // Rewarded yields bonus_groove:True.
            closed[0](PlacementInteractionState.Clicked);
            closed[0](PlacementInteractionState.Rewarded);
            Assert.Equal(3, loaded.Count); // the request, then a preload after each closing

            // Indices 1 and 2 are the preloads, so the Jazz request's load is loaded[3]. Closing
            // it with None gives Jazz:False and one more preload, loaded[4].
            rewards.RequestReward(SamplePackId.SamplePackIdJazz, (p, ok) => results.Add(p + ":" + ok));
            loaded[3](PlacementLoadingState.Loaded);
            closed[1](PlacementInteractionState.None);
            // This request's load is loaded[5]. SDKNotInitialized gives bonus_groove:False without
            // any display, and no preload follows, since the next request's load is loaded[6].
            rewards.RequestReward(sheet, (s, ok) => results.Add(s.GetId() + ":" + ok));
            loaded[5](PlacementLoadingState.SDKNotInitialized);
            rewards.RequestReward(sheet, (s, ok) => results.Add(s.GetId() + ":" + ok));
            loaded[6](PlacementLoadingState.Loading); // left loading: the pack asked next gets the reward
            // The Metal request takes loaded[7], and its display is closed[2].
            rewards.RequestReward(SamplePackId.SamplePackIdMetal, (p, ok) => results.Add(p + ":" + ok));
            loaded[7](PlacementLoadingState.Loaded);
            closed[2](PlacementInteractionState.Rewarded);

            // Four results in request order; the sheet request left at loaded[6] adds none.
            Assert.Equal(new[] { "bonus_groove:True", "SamplePackIdJazz:False", "bonus_groove:False", "SamplePackIdMetal:True" }, results);
        }

        [Fact]
        public void ARewardedSheetWhoseAdsAreNotInitializedHidesTheLoaderAgainAndSaysSo()
        {
            Action<PlacementLoadingState> loaded = null;
            var ads = Fake<ExternalAdsWrapper>.Make((m, a) =>
            {
                if (m == "LoadContent") loaded = (Action<PlacementLoadingState>)a[2];
                return null;
            });
            var screens = Fake<ScreenManager>.Make();
            var view = Fake<DrumsScripts.Catalogue.CatalogueRowSheetView>.Make();
            // A 1x1 sprite fills all three sprite arguments, and the colors likewise only fill the
            // constructor.
            var star = UnityEngine.Sprite.Create(new UnityEngine.Texture2D(1, 1), new UnityEngine.Rect(0, 0, 1, 1), UnityEngine.Vector2.zero);
            var row = new DrumsScripts.Catalogue.CatalogueRowSheetPresenter(view.It, screens.It,
                Fake<SheetManager>.Make().It, Fake<DrumsScripts.Score.ScoreManager>.Make().It, Fake<DrumsScripts.Preview.PreviewManager>.Make().It,
                Fake<DrumsScripts.FeatureDiscovery.FeatureDiscoveryManager>.Make().It, ads.It, Fake<InAppManager>.Make().It,
                Fake<DrumsScripts.NewSheets.SeenSheetManager>.Make().It, Fake<DrumsScripts.i18n.LocalizationManager>.Make().It, false,
                star, star, star, UnityEngine.Color.green, UnityEngine.Color.yellow, UnityEngine.Color.red);
            // The model is a Rewarded sheet, so Play goes through a rewarded-ad load.
            row.SetModel(new Sheet("bonus_groove", new List<SheetStep>(), new List<SheetStep>(), new List<SheetStep>(), 1f,
                "Bonus Groove", "Electro", SheetType.Rewarded, SamplePackId.SamplePackIdElectro, "acc", "prev"));

            row.OnPlayClicked();
            loaded(PlacementLoadingState.SDKNotInitialized);
            // The screen manager sees exactly these two calls: the loader shown on the click and
            // hidden after the failed load.
            Assert.Equal(new[] { "ShowLoaderScreen", "HideLoaderScreen" }, screens.Calls.ConvertAll(c => c.Method));
            // The row view is also told to show an error.
            Assert.Contains(view.Calls, c => c.Method == "ShowErrorMessage");
        }

        [Fact]
        public void AnAdAskedBeforeTheSdkIsInitializedIsOnlyAnsweredNotInitialized()
        {
            using var session = new Session();
            // The engine loop is stepped one frame at a time until the ad wrapper instance exists,
            // so the load below has one to use.
            while (!BRAROTIAMoPubWrapper.IsInstanciated())
            {
                UnityEngine.EngineLoop.Step(DrumsHost.Game.FrameTime);
            }
            var states = new List<PlacementLoadingState>();
            // The add-on device is built directly on that instance and asked for a reward video;
            // states collects every answer.
            new ExternalAdsAddOnDevice(BRAROTIAMoPubWrapper.Instance()).LoadContent(PlacementType.RewardVideo, "DrumsBrarotiaRewardVideoPlacement", states.Add);
            session.Run("wait 2");
            // Exactly one state is allowed, with no Loading or Failure before or after it.
            Assert.Equal(new[] { PlacementLoadingState.SDKNotInitialized }, states);
        }

        [Fact]
        public void PaidBillingWhoseReceiptTheValidationServerRefusesUnlocksNothing()
        {
            using var server = new GameServer();
            server.Start();
            // TestPaid makes the store purchase a paid one, and the finally block sets it back.
            StandardPurchasingModule.TestPaid = true;
            try
            {
                using var session = Session.AtCatalogue();
                // After the onboarding, web requests go to the local server, which receives the
                // receipt validation.
                UnityWebRequest.ServerOverride = server.Url;
                session.Run("click CatalogueScreen.OnStoreButtonClicked", "wait 1", "click StoreScreen.OnPurchaseButtonWeekClicked", "wait 2");
                // The validation request did reach the server.
                Assert.Contains(server.Requests, r => r.Contains("/in_app/validation/android"));
                var screen = session.Screen();
                // The store screen stays up and no other screen opened over it. The player is not
                // subscribed, and the play button still reads Premium.
                Assert.Contains("[StoreScreen]", screen);
                Assert.DoesNotContain("[ScreenBehaviour]", screen);
                Assert.False(ApplicationGraph.GetInAppManager().IsSubscribe());
                Assert.Contains("playButtonText=Premium", screen);
            }
            finally
            {
                StandardPurchasingModule.TestPaid = false;
                UnityWebRequest.ServerOverride = null;
            }
        }
    }
}
