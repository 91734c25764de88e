/*
 * Fetches from a remote endpoint whether the current app version on the current platform is
 * flagged as dev or deployed, and caches the answer. RunStep checks reachability, maps the device
 * target to a platform name and starts a coroutine that sends a GET request, parses the JSON body
 * and sets the status. Offline, network or HTTP errors, unparsable bodies and unknown status
 * values all leave the status at NoDeployed. The callback is invoked once when the step ends,
 * unless the device target is unsupported.
 */
using System;
using System.Collections;
using DrumsScripts.Devices;
using JetBrains.Annotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Networking;

namespace DrumsScripts.ApplicationPackage
{
    public class ApplicationStatusHolderBehaviour : MonoBehaviour, ApplicationStatusHolder
    {
        private enum AppStatus
        {
            Dev,
            NoDeployed,
            Deployed
        }

        private const string EndPoint = "https://app-status.example/remote-config-learning-drum";
        private const string VersionParamKey = "version";
        private const string PlatformParamKey = "platform";

        private const string ResponseStatusKey = "status";

        private const string DevAppStatusValue = "dev";
        private const string DeployedAppStatusValue = "deployed";

        private const int DefaultTimeoutDuration = 3;

        /// <summary>
        /// Starts as NoDeployed, so IsDeployed reports false until a request has returned a
        /// recognized status.
        /// </summary>
        private AppStatus _internalAppStatus = AppStatus.NoDeployed;


        /// <summary>
        /// Dev counts as deployed here, so only NoDeployed returns false.
        /// </summary>
        public bool IsDeployed()
        {
            return _internalAppStatus != AppStatus.NoDeployed;
        }

        public void RunStep([CanBeNull] Action callback)
        {
            // Without connectivity no request is sent, and the callback runs synchronously before
            // RunStep returns.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                _internalAppStatus = AppStatus.NoDeployed;
                if (callback != null)
                    callback();
                return;
            }

            var deviceTarget = ApplicationGraph.GetDeviceManager().GetDeviceTarget();
            string devicePlatformName = null;
            // Only Android and iOS are mapped. Any other target throws before a request starts,
            // and the callback is not invoked.
            switch (deviceTarget)
            {
                case DeviceTarget.Android:
                    devicePlatformName = "android";
                    break;
                case DeviceTarget.Ios:
                    devicePlatformName = "ios";
                    break;
                default:
                    throw new Exception("This DeviceTarget isn't managed : " + deviceTarget);
            }

            StartCoroutine(AppStatusRetrievingRequest(devicePlatformName, callback));
        }


        private IEnumerator AppStatusRetrievingRequest(string devicePlatformName, [CanBeNull] Action callback)
        {
            // For example, version 1.2.0 on Android produces the query
            // ?version=1.2.0&platform=android.
            var url = EndPoint + "?" +
                      VersionParamKey + "=" + Application.version + "&" +
                      PlatformParamKey + "=" + devicePlatformName;

            var request = UnityWebRequest.Get(url);
            // UnityWebRequest's timeout is in seconds, so a request still unanswered after 3
            // seconds ends with an error.
            request.timeout = DefaultTimeoutDuration;
            using (request)
            {
                yield return request.SendWebRequest();

                // A failed request is treated like being offline: the status is NoDeployed, the
                // callback runs and the coroutine ends.
                if (request.isNetworkError || request.isHttpError)
                {
                    _internalAppStatus = AppStatus.NoDeployed;
                    if (callback != null)
                    {
                        callback();
                    }

                    yield break;
                }

                JObject responseDictionary;
                try
                {
                    var responseText = request.downloadHandler.text;
                    responseDictionary = JObject.Parse(responseText);
                }
                catch (JsonReaderException e)
                {
                    Debug.LogWarning("[ApplicationStatusHolder] Server response parsing fail: " + e);
                    _internalAppStatus = AppStatus.NoDeployed;
                    if (callback != null)
                    {
                        callback();
                    }

                    yield break;
                }

                // A missing status key yields null and falls into the default case. For example,
                // {"status":"dev"} gives Dev, and {"status":"live"} or {} gives NoDeployed.
                var appStatusString = responseDictionary[ResponseStatusKey]?.ToObject<string>();
                switch (appStatusString)
                {
                    case DevAppStatusValue:
                        _internalAppStatus = AppStatus.Dev;
                        break;
                    case DeployedAppStatusValue:
                        _internalAppStatus = AppStatus.Deployed;
                        break;
                    default:
                        _internalAppStatus = AppStatus.NoDeployed;
                        break;
                }
            }

            if (callback != null)
            {
                callback();
            }
        }
    }
}
