/*
 * Adds context to each outgoing game event. Intercept puts the stored A/B test JSON under
 * "abtests". It puts the subscription A/B result, as a one-element JSON array, under
 * "inapp_tests". It puts the user and slide configs, as a JSON array, under "configs". "abtests"
 * and "inapp_tests" are skipped when their source yields null, but "configs" is always put, even
 * when its value is null. All three dependencies must be non-null at construction.
 */
using DrumsScripts.AbTest;
using DrumsScripts.Config;
using DrumsScripts.Common;
using DrumsScripts.SubscriptionAbTest;
using BRAROTIA.GameEvent;

namespace DrumsScripts.Event
{
    public class EventInterceptorApp : EventInterceptor
    {
        /// <summary>
        /// These constants are the key names written into the hand-built subscription A/B test
        /// JSON.
        /// </summary>
        private const string AbTestKey = "test_key";
        private const string VariationKey = "variation";
        private const string UserGroupKey = "user_group_key";
        private const string TestIdKey = "test_id";
        private const string VersionKey = "version";

        private readonly AbTestStorage _abTestStorage;
        private readonly SubscriptionAbTestManager _subscriptionAbTestManager;
        private readonly ConfigStorage _configStorage;

        public EventInterceptorApp(
            AbTestStorage abTestStorage,
            SubscriptionAbTestManager subscriptionAbTestManager,
            ConfigStorage configStorage)
        {
            Precondition.CheckNotNull(abTestStorage);
            Precondition.CheckNotNull(subscriptionAbTestManager);
            Precondition.CheckNotNull(configStorage);
            _abTestStorage = abTestStorage;
            _subscriptionAbTestManager = subscriptionAbTestManager;
            _configStorage = configStorage;
        }

        public void Intercept(BRAROTIA.GameEvent.Event.Builder builder)
        {
            var abTestJson = _abTestStorage.GetAbTestDataAsJson();

            if (abTestJson != null)
            {
                builder.Put("abtests", abTestJson);
            }

            var subscriptionAbTestJson = GetSubscriptionAbTestJson();

            if (subscriptionAbTestJson != null)
            {
                builder.Put("inapp_tests", subscriptionAbTestJson);
            }

            var configJson = GetConfig();
            builder.Put("configs", configJson);
        }

        /// <summary>
        /// The array is only started when a user config exists, so a slide config alone yields
        /// null. Both configs give "[user, slide]", only the user config gives "[user]", and no
        /// user config gives null.
        /// </summary>
        private string GetConfig()
        {
            var userConfig = _configStorage.GetUserConfig();
            var slideConfig = _configStorage.GetSlideConfig();

            string resultJson = null;

            if (userConfig != null)
            {
                resultJson = "[" + userConfig.GetConfigAsJsonString();
            }

            if (slideConfig != null && resultJson != null)
            {
                resultJson += ", " + slideConfig.GetConfigAsJsonString();
            }

            if (resultJson != null)
            {
                resultJson += "]";
            }

            return resultJson;
        }

        private string GetSubscriptionAbTestJson()
        {
            // Without a result, Intercept leaves out the "inapp_tests" key.
            var subscriptionAbTestResult = _subscriptionAbTestManager.GetResult();
            if (subscriptionAbTestResult == null)
            {
                return null;
            }

            // Braces are doubled so string.Format writes them literally. Values go into the quotes
            // as returned, giving e.g.
            // [{"test_key":"k","test_id":"7","user_group_key":"g","variation":"b","version":"2"}].
            return string.Format("[{{\"{0}\":\"{1}\",\"{2}\":\"{3}\",\"{4}\":\"{5}\",\"{6}\":\"{7}\",\"{8}\":\"{9}\"}}]",
                AbTestKey,
                subscriptionAbTestResult.GetTestKey(),
                TestIdKey,
                subscriptionAbTestResult.GetTestId(),
                UserGroupKey,
                subscriptionAbTestResult.GetUserGroupKey(),
                VariationKey,
                subscriptionAbTestResult.GetVariation(),
                VersionKey,
                subscriptionAbTestResult.GetEndPointVersion());
        }
    }
}
