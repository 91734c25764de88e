// Stand-in for the AppsFlyer Unity SDK (AppsFlyer): tracks nothing; the device's AppsFlyer id is made once and kept.
using System;
using System.IO;
using UnityEngine;

public class AppsFlyer
{
    private static string _appsFlyerId;

    public static void setIsDebug(bool shouldEnable)
    {
    }

    public static void setAppsFlyerKey(string key)
    {
    }

    public static void setCustomerUserID(string id)
    {
    }

    public static void setAppID(string appleAppId)
    {
    }

    public static void init(string devKey, string callbackObjectName)
    {
    }

    // AppsFlyer's id has the form "<install time in ms>-<random digits>" and stays the same for the install.
    public static string getAppsFlyerId()
    {
        if (_appsFlyerId == null)
        {
            var file = Path.Combine(Application.persistentDataPath, "appsflyer-id.txt");
            if (File.Exists(file))
            {
                _appsFlyerId = File.ReadAllText(file);
            }
            else
            {
                var random = new System.Random();
                _appsFlyerId = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + "-" + random.Next(100000000, 999999999) + random.Next(100000000, 999999999);
                File.WriteAllText(file, _appsFlyerId);
            }
        }
        return _appsFlyerId;
    }
}
