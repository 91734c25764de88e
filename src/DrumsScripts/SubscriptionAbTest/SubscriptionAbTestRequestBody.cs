/*
 * Carries the JSON body of the variation request. JsonUtility serializes these public fields by
 * name, which is why they use the snake_case key names sent to the service.
 */
namespace DrumsScripts.SubscriptionAbTest
{
    [System.Serializable]
    public class SubscriptionAbTestRequestBody
    {
        public string installation_id;

        public string app_id;
        public string app_version;

        public string device_type;

        public string test_key;

        public SubscriptionAbTestRequestBody(string installationId, string appId, string appVersion, string deviceType, string inAppOptimizationTestKey)
        {
            installation_id = installationId;

            app_id = appId;
            app_version = appVersion;

            device_type = deviceType;

            test_key = inAppOptimizationTestKey;
        }
    }
}
