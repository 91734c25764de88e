/*
 * Contract for local reminders: register, schedule each by id with a relative delay and an
 * optional song path, check received ones, or cancel them all.
 */
using UnityEngine;

namespace DrumsScripts.Notification
{
    public interface LocalNotificationManager
    {
        void RegisterForNotifications();

        void ScheduleNotification(
            string id,
            string title,
            string message,
            long millisFromNow,
            string songPath = null
        );

        void CheckReceivedLocalNotification();

        void CancelAllNotifications();
    }
}
