using System;

using UnityEngine;

namespace Assets.BRAROTIA.Core.Utils
{
    public static class AdvertisingIdUtils
    {
        // Calls back with the device's advertising identifier
        public static void GetAsyncAdvertisingId(Action<string> onAdvertisingId)
        {
            onAdvertisingId(SystemInfo.deviceUniqueIdentifier);
        }
    }
}
