/*
 * Declares one entry point for scheduling retention reminders, tagged with what triggered them.
 */
namespace DrumsScripts.Notification
{
    public enum LocalNotificationScheduledFrom
    {
        NoAppFocus
    }

    public interface LocalNotificationScheduler
    {
        void ScheduleRetentionNotifications(LocalNotificationScheduledFrom localNotificationScheduledFrom);
    }
}
