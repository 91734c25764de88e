// Stand-in for the AppsFlyer Unity SDK (AppsFlyer): keeps its settings, tracks nothing; the device's AppsFlyer id is made once and kept.
using System;
using System.IO;
using UnityEngine;

public class AppsFlyer
{
    private static string _appsFlyerId;

    public static string DevKey { get; private set; }
    public static string AppId { get; private set; }
    public static string CustomerUserId { get; private set; }
    public static bool IsDebug { get; private set; }

    public static void setIsDebug(bool shouldEnable) => IsDebug = shouldEnable;

    public static void setAppsFlyerKey(string key) => DevKey = key;

    public static void setCustomerUserID(string id) => CustomerUserId = id;

    public static void setAppID(string appleAppId) => AppId = appleAppId;

    public static void init(string devKey, string callbackObjectName) => DevKey = devKey;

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
