// Stand-in for the Android activity side of a Unity player (com.unity3d.player.UnityPlayer,
// its activity and android.content.Intent): the launch intent carries the extras of a clicked notification.
using System.Collections.Generic;

namespace Java.Unity
{
    [JavaClass("com.unity3d.player.UnityPlayer")]
    public class UnityPlayer
    {
        public static Activity currentActivity = new Activity();
    }

    [JavaClass("com.unity3d.player.UnityPlayerActivity")]
    public class Activity
    {
        private readonly Intent _intent = new Intent();

        public Intent getIntent()
        {
            return _intent;
        }
    }

    [JavaClass("android.content.Intent")]
    public class Intent
    {
        private readonly Dictionary<string, string> _extras = new Dictionary<string, string>();

        public string getStringExtra(string name)
        {
            return _extras.TryGetValue(name, out var value) ? value : null;
        }

        public void putExtra(string name, string value)
        {
            _extras[name] = value;
        }

        public void removeExtra(string name)
        {
            _extras.Remove(name);
        }
    }
}
