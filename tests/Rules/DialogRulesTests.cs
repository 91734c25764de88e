/*
 * Covers the app's dialog and device rules. These are when the rating popup is due, which
 * retention notifications are set when the app loses focus, how graphics quality is chosen and
 * stored, and the order in which back-key listeners are asked. The rating test drives a full
 * Session; the others run in a World. The notification and back-key tests use the small classes at
 * the bottom, which record what the code under test calls and answer with fixed values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using DrumsScripts.ApplicationPackage;
using DrumsScripts.Devices;
using DrumsScripts.DrumsScene;
using DrumsScripts.GlobalInput;
using DrumsScripts.i18n;
using DrumsScripts.Notification;
using DrumsScripts.OnBoarding;
using DrumsScripts.Quality;
using DrumsScripts.Rating;
using UnityEngine;
using Xunit;

namespace DrumsTests.Rules
{
    public class DialogRulesTests
    {
        [Fact]
        public void RatingIsDueAfterASongOncePerSessionThreeTimesPerVersionAndNeverOnceRated()
        {
            using var session = new Session();
            session.Run("wait 12");
            // One storage file is shared by every manager that Make builds, so counts carry from
            // one manager (one session) to the next and across versions.
            var storage = new RatingStorageFile();
            // Builds a fresh manager for the given app version, as a new session would, over the
            // shared storage.
            RatingManager Make(string version) => new RatingManagerPersistent(storage, new RatingManagerPersistent.ExtensionAndroid(), version,
                ApplicationGraph.GetConfigStorage(), ApplicationGraph.GetInAppManager(), ApplicationGraph.GetDeviceManager(), DrumsSceneGraph.GetScreenManager());

            var rating = Make("1.0.0");
            // Nothing is due before a performance has finished; one finished performance makes the
            // popup due.
            Assert.False(rating.ShouldDisplayRatingIfAppropriate());
            rating.TrackPerformanceFinished();
            Assert.True(rating.ShouldDisplayRatingIfAppropriate());
            var events = new Jobs.StoreTests.EventLog();
            rating.DisplayRating();
            // Displaying the popup uses up this session's chance, so the same manager no longer
            // asks for it.
            Assert.False(rating.ShouldDisplayRatingIfAppropriate());
            // Three stars or fewer only tell it; no thanks closes; neither rates nor opens the store.
            session.Run("wait 1", "click RatingStar3", "wait 1");
            // Choosing three stars closes the dialog.
            Assert.DoesNotContain("[RatingDialogScreenBehaviour]", session.Screen());
            rating.DisplayRating();
            session.Run("wait 1", "click RatingNoThanks", "wait 1");
            Assert.DoesNotContain("[RatingDialogScreenBehaviour]", session.Screen());
            // Of filters the log to the listed events; three stars yields fill_stars_negative and
            // no positive event.
            Assert.Equal(new[] { "custom_rating_popup_displayed", "fill_stars_negative", "custom_rating_popup_displayed", "custom_rating_popup_click_no_thanks" },
                events.Of("custom_rating_popup_displayed", "fill_stars_negative", "fill_stars_positive", "custom_rating_popup_click_no_thanks"));
            // No URL was opened, so neither answer led to the store.
            Assert.Empty(Application.OpenedUrls);
            // A later session of the same version: the third and last time.
            rating = Make("1.0.0");
            // The new manager of the same version is due without a new performance in it; its
            // display is the third for 1.0.0.
            Assert.True(rating.ShouldDisplayRatingIfAppropriate());
            rating.DisplayRating();
            // After three displays, any later manager of 1.0.0 is no longer due.
            Assert.False(Make("1.0.0").ShouldDisplayRatingIfAppropriate());

            // A new version starts the counts again.
            rating = Make("1.1.0");
            // Version 1.1.0 starts at zero and needs a finished performance first.
            Assert.False(rating.ShouldDisplayRatingIfAppropriate());
            rating.TrackPerformanceFinished();
            Assert.True(rating.ShouldDisplayRatingIfAppropriate());
            rating.TrackAppHasBeenRated();
            // Once the app is marked as rated, no popup is due even for a later version.
            Assert.False(Make("1.2.0").ShouldDisplayRatingIfAppropriate());
        }

        [Fact]
        public void RetentionNotificationsAreSetForTomorrowAndDays3And7At17AndD0OnlyOnTheFirstFocusLoss()
        {
            using var world = new World();
            var device = new Notifications();
            var onBoarding = new OnBoarding();
            var scheduler = new LocalNotificationSchedulerImpl(device, new Keys(), onBoarding, new NotificationAppFocusLostStorageImpl());

            // Now is read before scheduling so the expected delays share its instant; a 2000 ms
            // margin absorbs the time the calls take.
            var now = DateTime.Now;
            scheduler.ScheduleRetentionNotifications(LocalNotificationScheduledFrom.NoAppFocus);
            Assert.Equal(new[] { "D0_RETENTION_ON_BOARDING", "D1_RETENTION", "D3_RETENTION", "D7_RETENTION" }, device.Ids);
            // The on-boarding D0 notification is set 3000 ms after the focus loss.
            Assert.Equal(3000, device.Scheduled[0].Millis);
            foreach (var (index, days) in new[] { (1, 1), (2, 3), (3, 7) })
            {
                // Example: at 10:00 now, the D1 target is tomorrow at 17:00, 31 hours ahead, which
                // is 111,600,000 ms.
                var expected = (now.Date.AddDays(days).AddHours(17) - now).TotalMilliseconds;
                Assert.InRange(device.Scheduled[index].Millis, expected - 2000, expected + 2000);
                Assert.Equal("AllMusic/drum-notif.mp3", device.Scheduled[index].Song);
            }

            scheduler.ScheduleRetentionNotifications(LocalNotificationScheduledFrom.NoAppFocus);
            // The fake's list holds only these three, so the scheduler cancelled everything before
            // setting them again, and D0 is not repeated.
            Assert.Equal(new[] { "D1_RETENTION", "D3_RETENTION", "D7_RETENTION" }, device.Ids);
            onBoarding.Completed = true;
            scheduler.ScheduleRetentionNotifications(LocalNotificationScheduledFrom.NoAppFocus);
            // Completing on-boarding brings a separate D0, the first-closing one, which has not
            // been used yet.
            Assert.Equal("D0_RETENTION_FIRST_CLOSING", device.Ids[0]);
            // The flags are kept on disk.
            new LocalNotificationSchedulerImpl(device, new Keys(), onBoarding, new NotificationAppFocusLostStorageImpl())
                .ScheduleRetentionNotifications(LocalNotificationScheduledFrom.NoAppFocus);
            // A fresh scheduler reads both D0 flags from disk, so it starts with D1.
            Assert.Equal("D1_RETENTION", device.Ids[0]);
        }

        [Fact]
        public void QualityDefaultsFromTheDeviceAndIsKeptInTheQualityFile()
        {
            using var world = new World();
            try
            {
                // systemMemorySize is shared global state; the finally block puts it back to 4096
                // for the other tests.
                SystemInfo.systemMemorySize = 512;
                Assert.Equal(Quality.Low, new QualityManagerImpl(RuntimeType.Android, new QualityRepositoryFileImpl()).GetQuality());
                // With 512 MB on Android the default is Low, which sets quality level 0 and 50
                // fps.
                Assert.Equal((0, 50), (QualitySettings.GetQualityLevel(), Application.targetFrameRate));
                Assert.Equal(Quality.High, new QualityManagerImpl(RuntimeType.Ios, new QualityRepositoryFileImpl()).GetQuality());
                // On iOS the default is High, at level 2 and 60 fps, even with 512 MB.
                Assert.Equal((2, 60), (QualitySettings.GetQualityLevel(), Application.targetFrameRate));
                SystemInfo.systemMemorySize = 4096;
                var manager = new QualityManagerImpl(RuntimeType.Android, new QualityRepositoryFileImpl());
                Assert.Equal(Quality.High, manager.GetQuality());
                // A default is only computed; nothing is written to the quality file.
                Assert.False(File.Exists(Path.Combine(world.DataPath, "quality")));

                var changes = 0;
                manager.QualityChangedEvent += () => changes++;
                manager.SetQuality(Quality.Low);
                manager.SetQuality(Quality.Low);
                // Setting the same quality twice raises the change event once.
                Assert.Equal(1, changes);
                // A new manager reads the stored Low from the file.
                Assert.Equal(Quality.Low, new QualityManagerImpl(RuntimeType.Android, new QualityRepositoryFileImpl()).GetQuality());

                // A file written by the serializer of earlier versions reads the same.
                using (var file = File.Create(Path.Combine(world.DataPath, "quality")))
                {
                    // A string written with BinaryFormatter is still read, and "high" maps to
                    // High.
                    new BinaryFormatter().Serialize(file, "high");
                }
                Assert.Equal(Quality.High, new QualityRepositoryFileImpl().GetQuality());
            }
            finally
            {
                SystemInfo.systemMemorySize = 4096;
            }
        }

        [Fact]
        public void BackKeyGoesToPauseThenTheLatestNavigationThenQuit()
        {
            using var world = new World();
            var input = new GameObject("GlobalInput").AddComponent<GlobalInputManagerImpl>();
            var log = new List<string>();
            var quit = new Listener("quit", true, log);
            var older = new Listener("older", false, log);
            var latest = new Listener("latest", true, log);
            var pause = new Listener("pause", false, log);
            input.AddOnBackPressedListeners(quit, GlobalInputManagerImpl.Priority.Quit);
            input.AddOnBackPressedListeners(older, GlobalInputManagerImpl.Priority.NavigationBack);
            input.AddOnBackPressedListeners(latest, GlobalInputManagerImpl.Priority.NavigationBack);
            input.AddOnBackPressedListeners(pause, GlobalInputManagerImpl.Priority.Pause);
            // Adding a listener that is already registered answers false.
            Assert.False(input.AddOnBackPressedListeners(quit, GlobalInputManagerImpl.Priority.Quit));

            // Presses escape and runs the loop twice; no listener is asked during the first 0.2
            // seconds, only during the second run.
            void Back()
            {
                log.Clear();
                Input.PressKey(KeyCode.Escape);
                EngineLoop.Run(0.2f, 1f / 30f);
                Assert.Empty(log);
                EngineLoop.Run(0.2f, 1f / 30f);
            }

            Back();
            // Pause comes first and does not handle the key; the latest navigation listener
            // handles it, so older and quit are never asked.
            Assert.Equal(new[] { "pause", "latest" }, log);
            // Adding older again makes it asked before latest, ahead of the other NavigationBack
            // listener.
            input.AddOnBackPressedListeners(older, GlobalInputManagerImpl.Priority.NavigationBack);
            Back();
            Assert.Equal(new[] { "pause", "older", "latest" }, log);
            input.RemoveOnBackPressedListeners(latest);
            Back();
            // With latest removed, no navigation listener handles the key, so quit is reached.
            Assert.Equal(new[] { "pause", "older", "quit" }, log);
        }

        /// <summary>
        /// Logs its name when asked and returns the handles flag; per the tests, true stops the
        /// chain of listeners.
        /// </summary>
        private class Listener : OnBackPressedListener
        {
            private readonly string _name;
            private readonly bool _handles;
            private readonly List<string> _log;

            public Listener(string name, bool handles, List<string> log)
            {
                _name = name;
                _handles = handles;
                _log = log;
            }

            public bool OnBackPressed()
            {
                _log.Add(_name);
                return _handles;
            }
        }

        /// <summary>
        /// Records each scheduled notification; clearing on cancel leaves Ids with only what was
        /// set since the last cancel.
        /// </summary>
        private class Notifications : LocalNotificationManager
        {
            public readonly List<(string Id, long Millis, string Song)> Scheduled = new List<(string, long, string)>();
            public string[] Ids => Scheduled.Select(n => n.Id).ToArray();

            public void RegisterForNotifications()
            {
            }

            public void ScheduleNotification(string id, string title, string message, long millisFromNow, string songPath = null)
            {
                Scheduled.Add((id, millisFromNow, songPath));
            }

            public void CheckReceivedLocalNotification()
            {
            }

            public void CancelAllNotifications()
            {
                Scheduled.Clear();
            }
        }

        /// <summary>
        /// One flag answers both on-boarding queries, and marking sets it from completion alone.
        /// </summary>
        private class OnBoarding : OnBoardingManager
        {
            public bool Completed;

            public bool HasCompletedOnBoarding() => Completed;

            public bool HasSeenOnBoarding4thSlide() => Completed;

            public void MarkOnBoardingAsCompleted(bool seen4thSlide, bool completion) => Completed = completion;
        }

        private class Keys : LocalizationManager
        {
            /// <summary>
            /// Returns the key itself, so no localization data is needed.
            /// </summary>
            public string GetLocalizedValue(string key) => key;
        }
    }
}
