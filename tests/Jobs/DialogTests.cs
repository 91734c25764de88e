/*
 * Tests the game's dialogs and its responses to system events through Session: the rating and
 * unlock dialogs after a song, settings, the back key with the quit popup, retention notifications
 * and the FPS monitor. FirstRun and AfterASong return sessions that have already passed
 * onboarding. The tests that check persistence pass one data path from Session.NewDataPath to a
 * second Session and delete that folder at the end. Assertions read the screen dump,
 * Application.OpenedUrls, the scheduled notifications, the quality level and the events received
 * by a local GameServer.
 */
using System;
using System.IO;
using System.Linq;
using DrumsScripts.ApplicationPackage;
using DrumsScripts.Rating;
using DrumsHost;
using DrumsServer;
using Java.Drum;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace DrumsTests.Jobs
{
    public class DialogTests
    {
        private const string StorePage = "https://play.google.com/store/apps/details?id=com.brarotia.drum";

        // A first run taken through the onboarding, on a data folder that the test keeps for a later run.
        private static Session FirstRun(string dataPath, Action<Options> configure = null)
        {
            var session = new Session(dataPath, configure);
            session.Run(Session.Onboarding);
            return session;
        }

        // Basic Beat on Easy, played to its end by god mode, then the result screen's animations.
        private static Session AfterASong(string dataPath = null)
        {
            var session = FirstRun(dataPath, o => o.GodMode = true);
            // The catalogue row is chosen by the song title written after the @.
            session.Run("click CatalogueRowSheetViewBehaviour.OnPlayClicked @Basic Beat", "wait 1", "click EasyButton", "wait 25");
            return session;
        }

        [Fact]
        public void RatingDialogAfterASongFillsStarsAndFiveStarsOpenTheStorePageAndAreKept()
        {
            using var session = AfterASong();
            Assert.Contains("[RatingDialogScreenBehaviour] | title=Do you enjoy Drums?", session.Screen());
            // Star 4 is only pressed, never released, and that is enough to light stars 1 to 4.
            session.Run("press RatingStar4");
            var stars = Enumerable.Range(1, 5).Select(i => Game.Find("RatingStar" + i).GetComponent<Image>().sprite.name);
            Assert.Equal(new[] { "onStars", "onStars", "onStars", "onStars", "offStars" }, stars);
            // A click on star 5 must open the store page, close the dialog and leave the app
            // recorded as rated.
            session.Run("click RatingStar5", "wait 1");
            Assert.Contains(StorePage, Application.OpenedUrls);
            Assert.DoesNotContain("[RatingDialogScreenBehaviour]", session.Screen());
            Assert.True(new RatingStorageFile().AppAlreadyRated());
        }

        [Fact]
        public void UnlockDialogShowsOnceWhenMediumUnlocks()
        {
            var dataPath = Session.NewDataPath();
            using (var session = AfterASong(dataPath))
            {
                // The rating dialog is declined first, and the catalogue visit that follows is
                // expected to show the unlock dialog.
                session.Run("click RatingNoThanks", "wait 1", "click ResultScreen.OnGoToCatalogueClicked", "wait 2");
                Assert.Contains("[UnlockDialogScreenBehaviour]", session.Screen());
                session.Run("click UnlockOk", "wait 1");
                Assert.DoesNotContain("[UnlockDialogScreenBehaviour]", session.Screen());
            }
            // A second run on the same data path opens at the catalogue without the unlock dialog,
            // so the dialog appears only once across runs.
            using (var again = new Session(dataPath))
            {
                again.Run("wait 8");
                Assert.Contains("[CatalogueScreen]", again.Screen());
                Assert.DoesNotContain("[UnlockDialogScreenBehaviour]", again.Screen());
            }
            // A failed assertion throws before this line, so the data folder is deleted only when
            // both runs pass.
            Directory.Delete(dataPath, true);
        }

        [Fact]
        public void SettingsQualityIsKeptAcrossRunsAndFaqOpensItsUrl()
        {
            var dataPath = Session.NewDataPath();
            using (var session = FirstRun(dataPath))
            {
                session.Run("click CatalogueScreen.OnSettingsButtonClicked", "wait 1");
                Assert.Contains("[SettingsScreenBehaviour]", session.Screen());
                // Back closes the settings screen; the checks below expect Low to map to quality
                // level 0 and High to level 1.
                session.Run("click SettingsLow", "click SettingsFaq", "back", "wait 1");
                Assert.Equal(0, QualitySettings.GetQualityLevel());
                Assert.Contains("https://drumvendor.example/products/subscriptions", Application.OpenedUrls);
                Assert.DoesNotContain("[SettingsScreenBehaviour]", session.Screen());
            }
            using (var again = new Session(dataPath))
            {
                again.Run("wait 8");
                // The second run reports Low from the quality manager, which shows that the
                // setting was restored from the shared data path.
                Assert.Equal(DrumsScripts.Quality.Quality.Low, ApplicationGraph.GetQualityManager().GetQuality());
                again.Run("click CatalogueScreen.OnSettingsButtonClicked", "wait 1", "click SettingsHigh", "click SettingsBack", "wait 1");
                Assert.Equal(1, QualitySettings.GetQualityLevel());
            }
            Directory.Delete(dataPath, true);
        }

        [Fact]
        public void BackKeyGoesBackThenAsksToQuitCancelStaysQuitEnds()
        {
            using var session = Session.AtCatalogue();
            // The first back goes from the catalogue to the free-style screen, and a second back
            // from there opens the quit popup.
            session.Run("back", "wait 1");
            Assert.Contains("[FreeStyleScreen]", session.Screen());
            Assert.DoesNotContain("[CatalogueScreen]", session.Screen());
            session.Run("back", "wait 1");
            Assert.Contains("popup: Drums — You are about to quit the game [Quit, Cancel]", session.Screen());
            session.Run("popup Cancel", "wait 1");
            // Cancel clears the current popup and leaves the game running; only Quit sets
            // Game.Quit.
            Assert.Null(MNPopup.Current);
            Assert.False(session.Game.Quit);
            session.Run("back", "wait 1", "popup Quit");
            Assert.True(session.Game.Quit);
        }

        [Fact]
        public void LosingFocusSchedulesRetentionNotificationsAndAClickedOneIsSent()
        {
            var dataPath = Session.NewDataPath();
            // The onboarding run is disposed at once, so only the later session, which points at
            // the server, is checked.
            FirstRun(dataPath).Dispose();
            using var server = new GameServer();
            var url = server.Start();
            using (var session = new Session(dataPath, o => o.Server = url))
            {
                session.Run("wait 8", "focus off");
                // Losing focus must schedule these four notifications in this order.
                Assert.Equal(new[] { "D0_RETENTION_FIRST_CLOSING", "D1_RETENTION", "D3_RETENTION", "D7_RETENTION" },
                    LocalNotificationManager.Scheduled.Select(n => n.Id));
                // Tapping D1 and regaining focus must send a local_notification_clicked event that
                // names D1_RETENTION.
                session.Run("click NotificationShade.Tap D1_RETENTION", "focus on", "wait 3");
            }
            Assert.Contains(server.Events, e => e.EventType == "local_notification_clicked" && e.Json.Contains("D1_RETENTION"));
            Directory.Delete(dataPath, true);
        }

        [Fact]
        public void FpsMonitorShowsFramesPerSecond()
        {
            using var session = Session.AtCatalogue(o => o.Fps = true);
            Assert.Contains("[MonitoringScreen] | FpsText=30 fps", session.Screen());
        }
    }
}
