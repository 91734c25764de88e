// Stand-in helper shared by the SDK stand-ins (billing, MoPub, Facebook): runs their native callbacks in a later frame.
using System;
using System.Collections;
using UnityEngine;

internal class SdkLater : MonoBehaviour
{
    private static SdkLater _runner;

    // Calls action after the given number of frames, on a hidden object kept across scene loads.
    public static void Frames(int frames, Action action)
    {
        if (_runner == null)
        {
            var host = new GameObject("SdkStandIns");
            DontDestroyOnLoad(host);
            _runner = host.AddComponent<SdkLater>();
        }
        _runner.StartCoroutine(Wait(frames, action));
    }

    private static IEnumerator Wait(int frames, Action action)
    {
        for (var i = 0; i < frames; i++)
        {
            yield return null;
        }
        action();
    }
}
