/*
 * Decides when to ask the user for an app rating and performs the request, keeping its counters in
 * a RatingStorage. The constructor resets the per-version counters when the stored app version
 * differs from the current one, then loads every stored value into fields. Each Track method bumps
 * a field and writes it straight back. A caller checks ShouldDisplayRatingIfAppropriate and then
 * calls DisplayRating, which marks the session, counts the display, and routes to the platform
 * Extension on iOS or to an in-app rating dialog elsewhere.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using DrumsScripts.Common;
using DrumsScripts.Config;
using DrumsScripts.Devices;
using DrumsScripts.Screen;
using DrumsScripts.Store;
using UnityEngine;

namespace DrumsScripts.Rating

{
    public class RatingManagerPersistent : RatingManager
    {
        public const int MinNbSongFinishedForLuckyUser = 1;
        public const int MinNbSongFinishedForUnLuckySubscribedUser = 1;
        public const int MinNbSongFinishedForUnLuckyUnsubscribedUser = 1;
        public const int MaxRatingRequestDisplayPerVersion = 3;
        public const int MinNbSession = 1;
        /// <summary>
        /// Evaluates to 129600 seconds; MaxHistoryWindowInSeconds doubles it to 259200, and only
        /// that doubled value is read below.
        /// </summary>
        public const long MinAppropriateWindowInSeconds = 1296000/10;
        public const long MaxHistoryWindowInSeconds = MinAppropriateWindowInSeconds * 2;
        
        private readonly Extension _extension;
        private readonly RatingStorage _ratingStorage;
        private readonly ConfigStorage _configStorage;
        private readonly InAppManager _inAppManager;
        private readonly DeviceManager _deviceManager;
        private readonly ScreenManager _screenManager;

        private int _songFinishedTimes;
        private int _ratingDisplayTimes;
        private bool _appAlreadyRated;
        /// <summary>
        /// Launch timestamps in seconds, pruned by TrackOpenApp to those within
        /// MaxHistoryWindowInSeconds of the time passed to its latest call.
        /// </summary>
        private List<long> _appOpenedTimes;

        /// <summary>
        /// Kept only in memory, so it limits prompts to one per instance of this manager, unlike
        /// the stored display counter.
        /// </summary>
        private bool _didDisplayRatingRequestThisSession;
        
        public RatingManagerPersistent( RatingStorage ratingStorage,
            Extension extension,
            string appVersion,
            ConfigStorage configStorage,
            InAppManager inAppManager,
            DeviceManager deviceManager,
            ScreenManager screenManager)
        {
            Precondition.CheckNotNull(ratingStorage);
            Precondition.CheckNotNull(extension);
            Precondition.CheckNotNull(configStorage);
            Precondition.CheckNotNull(inAppManager);
            Precondition.CheckNotNull(deviceManager);
            Precondition.CheckNotNull(screenManager);

            _ratingStorage = ratingStorage;
            _extension = extension;
            _configStorage = configStorage;
            _inAppManager = inAppManager;
            _deviceManager = deviceManager;
            _screenManager = screenManager;
            
            var lastLaunchAppVersion = _ratingStorage.ReadLastLaunchAppVersion();
            
            // A first launch (no stored version) or any version change restarts the per-version
            // budget by deleting the display and song counters. The rated flag and launch history
            // are left as they are, so a user who rated stays excluded.
            if (lastLaunchAppVersion == null || !appVersion.Equals(lastLaunchAppVersion))
            {
                lastLaunchAppVersion = appVersion;
                _ratingStorage.WriteLastLaunchAppVersion(lastLaunchAppVersion); 
                _ratingStorage.ClearRatingDisplayedTimes();
                _ratingStorage.ClearSongFinishedTimes();
            }

            // These reads come after the clearing above, so on a new version both counters load as
            // 0.
            _songFinishedTimes = _ratingStorage.ReadSongFinishedTimes();
            _ratingDisplayTimes = _ratingStorage.ReadRatingDisplayTimes();
            _appAlreadyRated = _ratingStorage.AppAlreadyRated();
            _appOpenedTimes = _ratingStorage.ReadAppOpenedTimes(); 
        }

        public void TrackPerformanceFinished()
        {
            ++_songFinishedTimes;
            _ratingStorage.WriteSongFinishedTimes(_songFinishedTimes);
        }
        
        public void TrackOpenApp(long timeInSeconds)
        {
            _appOpenedTimes.Add(timeInSeconds);
            // Math.Abs keeps entries on either side of the new time. With the 259200 window and a
            // launch at 1000000, an entry at 800000 stays and one at 700000 is dropped. The new
            // entry itself always survives, so the list is never empty after this call.
            _appOpenedTimes = _appOpenedTimes.FindAll(candidate =>
                Math.Abs(candidate - timeInSeconds) < MaxHistoryWindowInSeconds); 
            _ratingStorage.WriteAppOpenedTimes(_appOpenedTimes); 
        }

        public bool ShouldDisplayRatingIfAppropriate()
        {
            // When GetUserConfig().Value is false, every gate applies: not rated, not shown this
            // session, fewer than 3 displays this version, at least 1 recorded launch, and at
            // least 1 finished song for subscribed and unsubscribed users alike. When it is true,
            // the launch count and subscription checks are skipped.
            if (!_configStorage.GetUserConfig().Value)
            {
                return !_appAlreadyRated && !_didDisplayRatingRequestThisSession && _ratingDisplayTimes < MaxRatingRequestDisplayPerVersion
                    && _appOpenedTimes.Count >= MinNbSession
                    && ((_inAppManager.IsSubscribe() && _songFinishedTimes >= MinNbSongFinishedForLuckyUser)
                    || (!_inAppManager.IsSubscribe() && !(_songFinishedTimes < MinNbSongFinishedForUnLuckyUnsubscribedUser)));
            }
            else
            {
                return !_appAlreadyRated && !_didDisplayRatingRequestThisSession && _ratingDisplayTimes < MaxRatingRequestDisplayPerVersion
                    && !(_songFinishedTimes < MinNbSongFinishedForUnLuckyUnsubscribedUser);
            }
        }

        public void DisplayRating()
        {
            // Set first so later checks this session return false even if the request below fails;
            // this method does not re-check the display conditions itself.
            _didDisplayRatingRequestThisSession = true;
            TrackDisplayRating();
            
            switch (_deviceManager.GetRuntimeType())
            {
                case RuntimeType.Ios:
                    _extension.RequestRating();
                    break;
                default:
                    _screenManager.ShowRatingDialogScreen(ScreenTransitionOrientation.None);
                    break;
            }
        }

        public void TrackAppHasBeenRated()
        {
            _appAlreadyRated = true;
            // The constructor's version check never clears this flag, so the exclusion persists
            // across app updates.
            _ratingStorage.WriteAppRated();
        }
        
        public void LaunchRequestRatingFlow()
        {
            // Calls the platform extension directly, without touching the display counter or the
            // session flag.
            _extension.RequestRating();
        }

        private void TrackDisplayRating()
        {
            ++_ratingDisplayTimes;
            _ratingStorage.WriteRatingDisplayedTimes(_ratingDisplayTimes);
        }

        public class ExtensionEditor : Extension
        {
            public ExtensionEditor()
            {
            }

            public void RequestRating()
            {
                Debug.Log("Extension - RequestRating");
            }
        }

        public class ExtensionIos : Extension
        {
            public ExtensionIos()
            {
            }

            public void RequestRating()
            {
                RequestReview();
            }
                
            /// <summary>
            /// "__Internal" binds to a native RequestReview symbol linked into the iOS app binary
            /// rather than to a separate library.
            /// </summary>
            [DllImport ("__Internal", EntryPoint="RequestReview")]
            private static extern void RequestReview();
        }

        public class ExtensionAndroid : Extension
        {
            public ExtensionAndroid()
            {
            }

            public void RequestRating()
            {
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.brarotia.drum");
            }
        }

        /// <summary>
        /// Platform hook used by DisplayRating on iOS and by LaunchRequestRatingFlow; the nested
        /// classes give editor, iOS and Android variants.
        /// </summary>
        public interface Extension
        {
            void RequestRating();
        }
    }
}
