/*
 * Schedules the retention notification set each time it is asked. It cancels what is pending,
 * works out delays in milliseconds from now to 17:00 local time one, three and seven days ahead,
 * and adds a day-zero notification three seconds out at most once per onboarding phase. Which
 * day-zero message goes out depends on whether onboarding is complete and on stored flags
 * recording an earlier focus loss in that phase; scheduling one sets its flag, so later calls skip
 * it. Titles and texts are localization keys resolved at scheduling time.
 */
using System;
using DrumsScripts.Common;
using DrumsScripts.i18n;
using DrumsScripts.OnBoarding;
using JetBrains.Annotations;

namespace DrumsScripts.Notification
{
    public class LocalNotificationSchedulerImpl : LocalNotificationScheduler
    {
        /// <summary>
        /// The same sound path is passed with every notification.
        /// </summary>
        private const string SongNotificationPath = "AllMusic/drum-notif.mp3";

        /// <summary>
        /// Each id pairs with a title key and a content key; both day-zero messages resolve their
        /// title from the same key.
        /// </summary>
        private const string RetentionD0FirstClosingId = "D0_RETENTION_FIRST_CLOSING";
        private const string RetentionD0FirstClosingTitleKey = "Drums";
        private const string RetentionD0FirstClosingContentKey = "local_notification_d0_first_closing_content";
        private const string RetentionD0OnBoardingId = "D0_RETENTION_ON_BOARDING";
        private const string RetentionD0OnBoardingTitleKey = "Drums";
        private const string RetentionD0OnBoardingContentKey = "local_notification_d0_on_boarding_content";
        private const string RetentionD1Id = "D1_RETENTION";
        private const string RetentionD1TitleKey = "local_notification_d1_title";
        private const string RetentionD1ContentKey = "local_notification_d1_content";
        private const string RetentionD3Id = "D3_RETENTION";
        private const string RetentionD3TitleKey = "local_notification_d3_title";
        private const string RetentionD3ContentKey = "local_notification_d3_content";
        private const string RetentionD7Id = "D7_RETENTION";
        private const string RetentionD7TitleKey = "local_notification_d7_title";
        private const string RetentionD7ContentKey = "local_notification_d7_content";

        [NotNull] private readonly LocalNotificationManager _localNotificationManager;
        [NotNull] private readonly LocalizationManager _localizationManager;
        [NotNull] private readonly OnBoardingManager _onBoardingManager;

        [NotNull] private readonly NotificationAppFocusLostStorage _notificationAppFocusLostStorage;

        public LocalNotificationSchedulerImpl([NotNull] LocalNotificationManager localNotificationManager,
            [NotNull] LocalizationManager localizationManager, [NotNull] OnBoardingManager onBoardingManager,
            [NotNull] NotificationAppFocusLostStorage notificationAppFocusLostStorage)
        {
            Precondition.CheckNotNull(localNotificationManager);
            Precondition.CheckNotNull(localizationManager);
            Precondition.CheckNotNull(onBoardingManager);
            Precondition.CheckNotNull(notificationAppFocusLostStorage);

            _localNotificationManager = localNotificationManager;
            _localizationManager = localizationManager;
            _onBoardingManager = onBoardingManager;
            _notificationAppFocusLostStorage = notificationAppFocusLostStorage;
        }

        public void ScheduleRetentionNotifications(LocalNotificationScheduledFrom localNotificationScheduledFrom)
        {
            // Cancelling everything first means repeated calls, one per focus loss, replace the
            // scheduled set instead of adding to it.
            _localNotificationManager.CancelAllNotifications();

            // Date computation
            var currentDate = DateTime.Now;
            // Midnight today is found by subtracting the hour, minute and second; the millisecond
            // part remains but cancels when currentDate is subtracted below, so the offsets come
            // out exact.
            var todayAt00H = currentDate.AddHours(-currentDate.Hour).AddMinutes(-currentDate.Minute)
                .AddSeconds(-currentDate.Second);
            var todayPlusThreeSec = currentDate.AddSeconds(3);

            // For example, at 14:30:15 the day-one target is 17:00 tomorrow, 26 h 29 min 45 s
            // ahead, which gives 95,385,000 ms.
            var dayPlusOneAt17H = todayAt00H.AddDays(1).AddHours(17);
            var dayPlusThreeAt17H = todayAt00H.AddDays(3).AddHours(17);
            var dayPlusSevenAt17H = todayAt00H.AddDays(7).AddHours(17);

            // This difference is always 3,000 ms.
            var todayPlusThreeSecFromNow = (todayPlusThreeSec - currentDate);
            var todayPlusThreeSecFromNowMilli = (long) todayPlusThreeSecFromNow.TotalMilliseconds;
            var dayPlusOneFromNow = (dayPlusOneAt17H - currentDate);
            var dayPlusOneFromNowMilli = (long) dayPlusOneFromNow.TotalMilliseconds;
            var dayPlusThreeFromNow = (dayPlusThreeAt17H - currentDate);
            var dayPlusThreeFromNowMilli = (long) dayPlusThreeFromNow.TotalMilliseconds;
            var daysPlusSevenFromNow = (dayPlusSevenAt17H - currentDate);
            var daysPlusSevenFromNowMilli = (long) daysPlusSevenFromNow.TotalMilliseconds;

            // These three values decide which day-zero message, if any, is scheduled.
            var onBoardingCompleted = _onBoardingManager.HasCompletedOnBoarding();
            var appLostFocusOnceBeforeOnBoarding =
                _notificationAppFocusLostStorage.HasAppLostFocusOnceBeforeOnBoardingEnd();
            var appLostFocusOnceAfterOnBoarding =
                _notificationAppFocusLostStorage.HasAppLostFocusOnceAfterOnBoardingEnd();

            // Before onboarding is complete, the first focus loss gets the onboarding reminder,
            // and its flag is set so it is not scheduled again.
            if (!onBoardingCompleted && !appLostFocusOnceBeforeOnBoarding)
            {
                _localNotificationManager.ScheduleNotification(
                    RetentionD0OnBoardingId,
                    _localizationManager.GetLocalizedValue(RetentionD0OnBoardingTitleKey),
                    _localizationManager.GetLocalizedValue(RetentionD0OnBoardingContentKey),
                    todayPlusThreeSecFromNowMilli,
                    SongNotificationPath);
                _notificationAppFocusLostStorage.MarkAppFocusLostBeforeOnBoardingEnd();
            }
            else if (onBoardingCompleted && !appLostFocusOnceAfterOnBoarding)
            {
                // After onboarding, the first focus loss gets the first-closing message, once only
                // because of its own flag, so a user can receive each day-zero message one time.
                _localNotificationManager.ScheduleNotification(
                    RetentionD0FirstClosingId,
                    _localizationManager.GetLocalizedValue(RetentionD0FirstClosingTitleKey),
                    _localizationManager.GetLocalizedValue(RetentionD0FirstClosingContentKey),
                    todayPlusThreeSecFromNowMilli,
                    SongNotificationPath);
                _notificationAppFocusLostStorage.MarkAppFocusLostAfterOnBoardingEnd();
            }

            // The day-one, day-three and day-seven notifications are scheduled on every call,
            // whatever the onboarding state.
            _localNotificationManager.ScheduleNotification(
                RetentionD1Id,
                _localizationManager.GetLocalizedValue(RetentionD1TitleKey),
                _localizationManager.GetLocalizedValue(RetentionD1ContentKey),
                dayPlusOneFromNowMilli,
                SongNotificationPath);

            _localNotificationManager.ScheduleNotification(
                RetentionD3Id,
                _localizationManager.GetLocalizedValue(RetentionD3TitleKey),
                _localizationManager.GetLocalizedValue(RetentionD3ContentKey),
                dayPlusThreeFromNowMilli,
                SongNotificationPath);

            _localNotificationManager.ScheduleNotification(
                RetentionD7Id,
                _localizationManager.GetLocalizedValue(RetentionD7TitleKey),
                _localizationManager.GetLocalizedValue(RetentionD7ContentKey),
                daysPlusSevenFromNowMilli,
                SongNotificationPath);
        }
    }
}
