/*
 * Android implementation of local notifications that forwards scheduling and cancelling to a Java
 * notification manager obtained from a static Java getter, and detects notification taps by
 * reading an extra from the current activity's intent. Instances are made only through Create,
 * which fetches that Java object.
 */
using System;
using DrumsScripts.Common;
using DrumsScripts.Event;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DrumsScripts.Notification
{
    public class LocalNotificationManagerAndroid : LocalNotificationManager
    {
        private const string JavaPackageNameExtension = "com.brarotia.drum.extension";

        private readonly AndroidJavaObject _this;
        private readonly EventManager _eventManager;

        private LocalNotificationManagerAndroid(AndroidJavaObject thisAndroidJavaObject, EventManager eventManager)
        {
            Precondition.CheckNotNull(thisAndroidJavaObject);
            Precondition.CheckNotNull(eventManager);

            _this = thisAndroidJavaObject;
            _eventManager = eventManager;
        }

        public static LocalNotificationManagerAndroid Create(EventManager eventManager)
        {
            Precondition.CheckNotNull(eventManager);

            // The Java class handle is disposed at the end of Create, while the returned manager
            // object is kept for later calls.
            using var javaClass = new AndroidJavaClass(JavaPackageNameExtension + ".DrumGraph");
            var thisLocalNotificationManager =
                javaClass.CallStatic<AndroidJavaObject>("getLocalNotificationManager");
            return new LocalNotificationManagerAndroid(thisLocalNotificationManager, eventManager);
        }

        /// <summary>
        /// Does nothing on Android.
        /// </summary>
        public void RegisterForNotifications()
        {
        }

        public void ScheduleNotification(string id, string title, string message, long millisFromNow,
            string songPath = null)
        {
            // Title and message are passed as char arrays; songPath may be null when no custom
            // sound is given.
            _this.Call("scheduleNotification", id, title.ToCharArray(), message.ToCharArray(), millisFromNow,
                songPath);
        }

        public void CancelAllNotifications()
        {
            _this.Call("cancelAllNotifications");
        }

        public void CheckReceivedLocalNotification()
        {
            // These Java references are released when the method returns.
            using var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            using var activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

            using var intent = activity.Call<AndroidJavaObject>("getIntent");
            var notificationId = intent.Call<String>("getStringExtra", "event-notification-id");
            
            // A null extra means the app was not opened from a notification.
            if (notificationId != null)
            {
                _eventManager.SendNotificationClicked(notificationId);
                // Removing the extra after reporting stops the same tap from being reported again
                // on the next focus gain while the intent stays unchanged.
                intent.Call("removeExtra", "event-notification-id");
            }
        }
    }
}
