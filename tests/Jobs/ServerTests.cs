/*
 * Runs the game against an in-process GameServer: downloaded sheets, a start with the server
 * unreachable, events kept offline, and A/B variations. xUnit builds a new instance per test, so
 * each test gets its own server, started in the constructor and stopped in Dispose. Sessions reach
 * it through the Server option. Tests check what the server received in Events or what the game
 * stored. Tests with several runs share one data path and delete it in finally.
 */
using System;
using System.IO;
using System.Linq;
using BRAROTIA.GameEvent;
using DrumsScripts.AbTest;
using DrumsScripts.ApplicationPackage;
using DrumsScripts.DrumsScene;
using DrumsScripts.FeatureDiscovery;
using DrumsScripts.SubscriptionAbTest;
using DrumsServer;
using Java.MusicGaming;
using UnityEngine.Networking;
using Xunit;

namespace DrumsTests.Jobs
{
    // Jobs 21, 22 and 24: the game against the servers' stand-in, started in-process on a free loopback port.
    public class ServerTests : IDisposable
    {
        private readonly GameServer _server = new GameServer();

        public ServerTests()
        {
            _server.Start();
        }

        public void Dispose()
        {
            _server.Stop();
            // Resets the static request override so it does not carry into the next test.
            UnityWebRequest.ServerOverride = null;
        }

        // With the server, the onboarding ends on its purchase page; its first continue shows the store offer once.
        private static readonly string[] ThroughOnboarding =
        {
            "wait 8", "click NextButton", "wait 1", "click NextButton", "wait 1", "click NextButton", "wait 3",
            "click ContinueButton", "wait 3", "click InHouseAdsScreen.OnBackButtonClicked", "wait 2", "click ContinueButton", "wait 3"
        };

        [Fact]
        public void TheDownloadedSheetIsInTheCatalogueBesideTheBuiltInOnesAndPlays()
        {
            // With the control variation the run ends the onboarding in the catalogue, which lists
            // the downloaded Server Groove before the built-in Basic Beat.
            _server.OnboardingVariations = new[] { "control" };
            using var session = new Session(configure: o =>
            {
                o.Server = _server.Url;
                o.GodMode = true;
            });
            session.Run(ThroughOnboarding);
            Assert.Contains("[CatalogueScreen] | title=Server Groove | subtitle=Rock | playButtonText=Play | title=Basic Beat", session.Screen());

            // The lesson mark keeps the tutorial from holding play, so by 10 s god mode is playing
            // and has scored.
            DrumsSceneGraph.GetFeatureDiscoveryManager().MarkFeatureAsDiscovered(Feature.FinishTutoLesson);
            session.Run("click CatalogueRowSheetViewBehaviour.OnPlayClicked @Server Groove", "wait 1", "click EasyButton", "wait 10");
            var music = AudioEngine.Engines.Last().MultiPlayer.Players[0];
            // The music must come from the sheet folder server_groove_01, which holds the
            // downloaded sheet's files.
            Assert.EndsWith(Path.Combine("Sheet", "server_groove_01", "server_groove_01_acc.mp3"), music.File);
            Assert.True(music.Playing);
            var screen = session.Screen();
            Assert.Contains("subTextMessage=Server Groove", screen);
            Assert.DoesNotContain("score=<b>0</b> PTS", screen);
        }

        [Fact]
        public void WithTheServerDownTheStartStillReachesTheCatalogue()
        {
            // Stopped before the session opens, the server leaves its URL with nothing listening.
            _server.Stop();
            using var session = Session.AtCatalogue(o => o.Server = _server.Url);
            Assert.Contains("[CatalogueScreen] | title=Basic Beat", session.Screen());
        }

        [Fact]
        public void EventsKeptOfflineAreSentWithTheInstallationIdOnTheNextRun()
        {
            var data = Session.NewDataPath();
            try
            {
                // The offline run keeps its events in the shared data path; none reach the server
                // while the network is off.
                using (var offline = new Session(data, o => o.Server = _server.Url))
                {
                    offline.Run("network off", "wait 12");
                    Assert.Contains("[OnBoardingScreenBehavior]", offline.Screen());
                }
                Assert.Empty(_server.Events);
                string installationId;
                using (var online = new Session(data, o => o.Server = _server.Url))
                {
                    online.Run("wait 12");
                    // The id is read while the online run is open; every event, the kept offline
                    // ones included, must carry it.
                    installationId = GameEventSender.Instance().InstallationId;
                }
                var events = _server.Events;
                Assert.All(events, e => Assert.Equal(installationId, e.InstallationId));
                // Each run sends an application_start, told apart by the online flag in its JSON.
                var starts = events.Where(e => e.EventType == "application_start").Select(e => e.Json).ToList();
                Assert.Contains(starts, json => json.Contains("\"online\":false"));
                Assert.Contains(starts, json => json.Contains("\"online\":true"));
            }
            finally
            {
                Directory.Delete(data, true);
            }
        }

        [Fact]
        public void EventsKeptOfflineOutliveARunWhoseSendingFails()
        {
            var data = Session.NewDataPath();
            // Starting then stopping a second server gives an address nobody listens on, so the
            // middle run's sending fails.
            using var down = new GameServer();
            down.Start();
            down.Stop();
            try
            {
                using (var offline = new Session(data, o => o.Server = _server.Url))
                {
                    offline.Run("network off", "wait 12");
                }
                using (var failing = new Session(data, o => o.Server = down.Url))
                {
                    failing.Run("wait 12");
                }
                using (var online = new Session(data, o => o.Server = _server.Url))
                {
                    online.Run("wait 12");
                }
                // The first run's offline start event still arrives on the third run, so the
                // failed send did not drop it.
                Assert.Contains(_server.Events, e => e.EventType == "application_start" && e.Json.Contains("\"online\":false"));
            }
            finally
            {
                Directory.Delete(data, true);
            }
        }

        [Fact]
        public void AbVariationsAreFetchedKeptAndSentWithTheEvents()
        {
            _server.OnboardingVariations = new[] { "control" };
            _server.PriceVariations = new[] { "subscription.weekly.07.04.99" };
            using var session = new Session(configure: o => o.Server = _server.Url);
            session.Run("wait 12");

            // Fresh storage objects read both variations back, so they were kept.
            Assert.Equal("control", new AbTestStoragePersistent().GetAbTestValueForKey(AbTestConst.OnBoardingAbTestKey));
            Assert.Equal("subscription.weekly.07.04.99", new SubscriptionAbTestRepositoryImpl().LoadSubscriptionAbTestResult().GetVariation());
            // The first carousel display event must carry both carousel_0005 and the price
            // variation's id.
            var display = _server.Events.First(e => e.EventType == "intro_carousel_display").Json;
            Assert.Contains("carousel_0005", display);
            Assert.Contains("subscription.weekly.07.04.99", display);
        }

        [Fact]
        public void AnAppStatusAnswerWithoutAStatusStillLeadsToTheOnboarding()
        {
            _server.AppStatusValue = null;
            using var session = new Session(configure: o => o.Server = _server.Url);
            // Even with AppStatusValue null, the onboarding must show within 8 s.
            session.Run("wait 8");
            Assert.Contains("[OnBoardingScreenBehavior]", session.Screen());
        }

        [Fact]
        public void AnAbVariationTheGameDoesNotKnowLeadsToTheOnboardingOnTheFallbackAndIsNotKept()
        {
            _server.OnboardingVariations = new[] { "carousel_image_9" };
            using var session = new Session(configure: o => o.Server = _server.Url);
            session.Run("wait 12");

            Assert.Contains("[OnBoardingScreenBehavior]", session.Screen());
            // The unknown variation is not kept, so the onboarding key reads null.
            Assert.Null(new AbTestStoragePersistent().GetAbTestValueForKey(AbTestConst.OnBoardingAbTestKey));
        }
    }
}
