/*
 * Builds the subscription A/B test manager with its platform-specific parts.
 * ProvideSubscriptionAbTestManager reads the device target to pick the SKU prefix and the add-on.
 * It chooses the development or production endpoint and wires in a file-backed repository and the
 * shared async job executor. The nested add-on fills the JSON request body and headers from the
 * constants here and checks SKUs against the platform's list of test SKUs.
 */
using System;
using DrumsScripts.ApplicationPackage;
using DrumsScripts.Async;
using DrumsScripts.Devices;
using DrumsScripts.Store;
using BRAROTIA.GameEvent;
using UnityEngine;
using UnityEngine.Networking;

namespace DrumsScripts.SubscriptionAbTest
{
    public class SubscriptionAbTestModule
    {
        /// <summary>
        /// Variation used to build the SKU when no result has been stored yet.
        /// </summary>
        private const string VariationDefault = "subscription.weekly.07.07.99";

        private const string Url = "https://inapp-optimization.example/v1/inapp-optimization/resolve-variation";
        private const string UrlDev = "https://dev.inapp-optimization.example/v1/inapp-optimization/resolve-variation";

        private const string RequestHeaderAppId = "YOUR_APP_ID";
        private const string RequestHeaderAppKey = "YOUR_APP_KEY";

        private const string EndPointVersion = "v1";

        private const string TestKey = "test_0001";

        /// <summary>
        /// Passed on as UnityWebRequest.timeout, which is in seconds.
        /// </summary>
        private const int DefaultTimeoutSeconds = 3;

        public SubscriptionAbTestManager ProvideSubscriptionAbTestManager()
        {
            DeviceManager deviceManager = ApplicationGraph.GetDeviceManager();
            DeviceTarget deviceTarget = deviceManager.GetDeviceTarget();
            string skuPrefix = InAppConst.GetSubscriptionAbTestSkuPrefix(deviceTarget);

            AsyncJobExecutor asyncJobExecutor = ApplicationGraph.GetAsyncJobExecutor();

            string endPoint = CreateEndPoint();

            SubscriptionAbTestRepository subscriptionAbTestRepository = CreateSubscriptionAbTestRepository();

            SubscriptionAbTestManagerImpl.AddOn addOn = CreateAddOn(deviceManager.GetDeviceTarget());

            return new SubscriptionAbTestManagerImpl(endPoint, EndPointVersion, TestKey, skuPrefix, VariationDefault, DefaultTimeoutSeconds,
                subscriptionAbTestRepository, asyncJobExecutor, addOn);
        }

        private static SubscriptionAbTestRepository CreateSubscriptionAbTestRepository()
        {
            return new SubscriptionAbTestRepositoryImpl();
        }

        /// <summary>
        /// The editor and development builds go to the development service; every other build uses
        /// the production one.
        /// </summary>
        private static string CreateEndPoint()
        {
            DeviceManager deviceManager = ApplicationGraph.GetDeviceManager();
            bool isEditor = deviceManager.IsEditor();
            bool isDevelopmentBuild = deviceManager.IsDevelopmentBuild();

            if (isEditor || isDevelopmentBuild)
            {
                return UrlDev;
            }

            return Url;
        }

        /// <summary>
        /// The app id constant goes into the body as well as into the X-App-Id header; the test key
        /// is sent only in the body.
        /// </summary>
        private static SubscriptionAbTestRequestBody CreateSubscriptionAbTestRequestBodyInternal()
        {
            string appVersion = Application.version;
            string installationId = GameEventSender.Instance().InstallationId;
            string deviceType = CreateDeviceType();

            return new SubscriptionAbTestRequestBody(installationId, RequestHeaderAppId, appVersion, deviceType, TestKey);
        }

        /// <summary>
        /// Only Android and iOS are mapped. Any other device target throws, so both the request
        /// body and the headers fail for it.
        /// </summary>
        private static string CreateDeviceType()
        {
            DeviceManager deviceManager = ApplicationGraph.GetDeviceManager();
            DeviceTarget deviceTarget = deviceManager.GetDeviceTarget();
            switch (deviceTarget)
            {
                case DeviceTarget.Android:
                    return "android";
                case DeviceTarget.Ios:
                    return "ios";
                default:
                    throw new ArgumentOutOfRangeException(nameof(deviceTarget), deviceTarget, null);
            }
        }

        private static SubscriptionAbTestManagerImpl.AddOn CreateAddOn(DeviceTarget deviceTarget)
        {
            return new ManagerAddOn(deviceTarget);
        }

        /// <summary>
        /// Keeps the device target captured at creation for SKU checks, while the body and headers
        /// re-read it from the device manager on each call.
        /// </summary>
        private class ManagerAddOn : SubscriptionAbTestManagerImpl.AddOn
        {
            private readonly DeviceTarget _deviceTarget;

            public ManagerAddOn(DeviceTarget deviceTarget)
            {
                _deviceTarget = deviceTarget;
            }

            /// <summary>
            /// A SKU counts as valid only if it appears in the platform's list of test SKUs, so a
            /// variation that exists only on the other store is rejected.
            /// </summary>
            public bool IsSkuValid(string sku)
            {
                System.Collections.Generic.List<string> skus = InAppConst.GetSubscriptionAbTestSkus(_deviceTarget);
                return skus.Contains(sku);
            }

            public SubscriptionAbTestRequestBody CreateSubscriptionAbTestRequestBody()
            {
                return CreateSubscriptionAbTestRequestBodyInternal();
            }

            /// <summary>
            /// Content-Type marks the raw upload as JSON; the device type and app version headers
            /// repeat values that are also sent in the body.
            /// </summary>
            public void AddCustomHeaders(UnityWebRequest request)
            {
                string deviceType = CreateDeviceType();
                request.SetRequestHeader("Content-Type", "application/json");
                request.SetRequestHeader("X-App-Id", RequestHeaderAppId);
                request.SetRequestHeader("X-App-Key", RequestHeaderAppKey);
                request.SetRequestHeader("X-Device-Type", deviceType);
                request.SetRequestHeader("X-App-Version", Application.version);
            }
        }
    }
}
