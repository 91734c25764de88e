// Stand-in for the game's Android extension (com.brarotia.drum.extension.DrumGraph) and its local
// notification manager: scheduled notifications are kept in a list the host can print instead of alarms.
using System.Collections.Generic;
using Java.Unity;

namespace Java.Drum
{
    [JavaClass("com.brarotia.drum.extension.DrumGraph")]
    public class DrumGraph
    {
        private static readonly LocalNotificationManager Manager = new LocalNotificationManager();

        public static LocalNotificationManager getLocalNotificationManager()
        {
            return Manager;
        }
    }

    public class ScheduledNotification
    {
        public string Id;
        public string Title;
        public string Message;
        public long MillisFromNow;
        public string SongPath;

        public override string ToString()
        {
            return Id + " in " + MillisFromNow + " ms: " + Title + " / " + Message;
        }
    }

    [JavaClass("com.brarotia.drum.extension.LocalNotificationManager")]
    public class LocalNotificationManager
    {
        // What the device would show later, in scheduling order (host/test-facing).
        public static readonly List<ScheduledNotification> Scheduled = new List<ScheduledNotification>();

        public void scheduleNotification(string id, char[] title, char[] message, long millisFromNow, string songPath)
        {
            Scheduled.RemoveAll(n => n.Id == id);
            Scheduled.Add(new ScheduledNotification
            {
                Id = id, Title = new string(title), Message = new string(message), MillisFromNow = millisFromNow, SongPath = songPath
            });
        }

        public void cancelAllNotifications()
        {
            Scheduled.Clear();
        }

        // The user taps a notification that was scheduled: the app comes back with its id in the launch intent.
        public static bool Click(string id)
        {
            if (!Scheduled.Exists(n => n.Id == id))
            {
                return false;
            }
            UnityPlayer.currentActivity.getIntent().putExtra("event-notification-id", id);
            return true;
        }
    }
}
