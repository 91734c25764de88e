/*
 * String fields identifying a test, the user's group, the assigned variation and the endpoint
 * version.
 */
namespace DrumsScripts.SubscriptionAbTest
{
    public interface SubscriptionAbTestResult
    {
        string GetTestKey();

        string GetTestId();

        string GetUserGroupKey();

        string GetVariation();

        string GetEndPointVersion();
    }
}
