/*
 * Holds AppsFlyer dev keys per platform and the Apple app ID, editable in the inspector.
 */
using System;

namespace BRAROTIA.GameEvent.Settings
{
    [Serializable]
    public class AppsFlyerVariables
    {
        public string AppsFlyerDevKeyForAndroid;
        public string AppsFlyerDevKeyForIos;
        public string AppleAppId;
    }
}
