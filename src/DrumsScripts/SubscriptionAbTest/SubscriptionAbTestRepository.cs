/*
 * Saves and loads the test result; loading may return null, so check it.
 */
using JetBrains.Annotations;

namespace DrumsScripts.SubscriptionAbTest
{
    public interface SubscriptionAbTestRepository
    {
        [CanBeNull]
        SubscriptionAbTestResult LoadSubscriptionAbTestResult();

        void SaveSubscriptionAbTestResult(SubscriptionAbTestResult result);
    }
}
