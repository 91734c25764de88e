/*
 * Stores A/B test data under string keys; reads one value back, or everything as one JSON string.
 */
namespace DrumsScripts.AbTest
{
    public interface AbTestStorage
    {
        string GetAbTestValueForKey(string key);
        void SaveAbTestData(string key, string data);
        string GetAbTestDataAsJson();
    }
}
