/*
 * Editor version of local notifications that only logs the name of each call; nothing is
 * scheduled, cancelled or checked.
 */
using UnityEngine;

namespace DrumsScripts.Notification
{
    public class LocalNotificationManagerEditor : LocalNotificationManager
    {
        public void RegisterForNotifications()
        {
            Debug.Log("LocalNotification.RegisterForNotifications");
        }

        public void ScheduleNotification(string id, string title, string message, long millisFromNow,
            string songPath = null)
        {
            Debug.Log("LocalNotification.ScheduleNotification");
        }

        public void CancelAllNotifications()
        {
            Debug.Log("LocalNotification.CancelAllNotifications");
        }

        public void CheckReceivedLocalNotification()
        {
            Debug.Log("LocalNotification.CheckReceivedLocalNotification");
        }
    }
}
