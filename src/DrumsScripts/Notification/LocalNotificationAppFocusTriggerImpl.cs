/*
 * Links app focus changes to local notifications once SubscribeToAppFocus has been called: losing
 * focus schedules the retention notifications, and regaining focus checks whether the app was
 * opened from a notification. UnsubscribeToAppFocus detaches the same handler, so the two calls
 * should be paired.
 */
using DrumsScripts.ApplicationFocus;
using DrumsScripts.Common;

namespace DrumsScripts.Notification
{
    public class LocalNotificationAppFocusTriggerImpl : LocalNotificationAppFocusTrigger
    {
        private readonly ApplicationFocusManager _applicationFocusManager;
        private readonly LocalNotificationManager _localNotificationManager;
        private readonly LocalNotificationScheduler _localNotificationScheduler;

        public LocalNotificationAppFocusTriggerImpl(ApplicationFocusManager applicationFocusManager,
            LocalNotificationManager localNotificationManager, LocalNotificationScheduler localNotificationScheduler)
        {
            Precondition.CheckNotNull(applicationFocusManager);
            Precondition.CheckNotNull(localNotificationManager);
            Precondition.CheckNotNull(localNotificationScheduler);

            _applicationFocusManager = applicationFocusManager;
            _localNotificationManager = localNotificationManager;
            _localNotificationScheduler = localNotificationScheduler;
        }

        public void SubscribeToAppFocus()
        {
            _applicationFocusManager.FocusChangedEvent += ApplicationFocusManagerOnFocusChangedEvent;
        }

        public void UnsubscribeToAppFocus()
        {
            _applicationFocusManager.FocusChangedEvent -= ApplicationFocusManagerOnFocusChangedEvent;
        }

        private void ApplicationFocusManagerOnFocusChangedEvent()
        {
            // The same event fires for both directions, so the current focus state decides which
            // action runs.
            var hasFocus = _applicationFocusManager.HasFocus();
            if (!hasFocus)
            {
                if (_localNotificationScheduler != null)
                {
                    // LocalTrigger D0
                    _localNotificationScheduler.ScheduleRetentionNotifications(
                        LocalNotificationScheduledFrom.NoAppFocus);
                }
            }
            else
            {
                if (_localNotificationManager != null)
                {
                    // On return to focus the manager looks for a notification that opened or
                    // resumed the app and reports it.
                    _localNotificationManager.CheckReceivedLocalNotification();
                }
            }
        }
    }
}
