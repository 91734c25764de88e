using System;
using System.Linq;
using Java.Drum;
using UnityEngine;

namespace DrumsHost
{
    /// <summary>
    /// The device's notification shade (not a part of the game): `click NotificationShade.List` prints the local
    /// notifications scheduled on the device stand-in, `click NotificationShade.Tap ID` taps a scheduled one, so the app's next
    /// focus comes with its id in the launch intent.
    /// </summary>
    public class NotificationShade : MonoBehaviour
    {
        public void List()
        {
            Console.Write(string.Concat(LocalNotificationManager.Scheduled.Select(n => "notification " + n + "\n")));
        }

        public void Tap(string id)
        {
            if (!LocalNotificationManager.Click(id))
            {
                Console.WriteLine("no notification " + id + " scheduled");
            }
        }
    }
}
