/*
 * Holds one resolved subscription A/B test answer as immutable strings: the variation that builds
 * the SKU, the test key and id, the user group key and the endpoint version. The manager creates
 * it from a server response and the repository creates it from saved fields. All five values go
 * through a null check at construction.
 */
using DrumsScripts.Common;

namespace DrumsScripts.SubscriptionAbTest
{
    public class SubscriptionAbTestResultImpl : SubscriptionAbTestResult
    {
        private readonly string _variation;
        private readonly string _testKey;
        private readonly string _testId;
        private readonly string _userGroupKey;
        private readonly string _endPointVersion;

        /// <summary>
        /// Every getter returns exactly what was passed here; nothing is computed or changed
        /// afterwards.
        /// </summary>
        public SubscriptionAbTestResultImpl(string variation, string testKey, string testId, string userGroupKey, string endPointVersion)
        {
            Precondition.CheckNotNull(variation);
            Precondition.CheckNotNull(testKey);
            Precondition.CheckNotNull(testId);
            Precondition.CheckNotNull(userGroupKey);
            Precondition.CheckNotNull(endPointVersion);

            _variation = variation;
            _testKey = testKey;
            _testId = testId;
            _userGroupKey = userGroupKey;
            _endPointVersion = endPointVersion;
        }

        public string GetTestKey()
        {
            return _testKey;
        }

        public string GetTestId()
        {
            return _testId;
        }

        public string GetUserGroupKey()
        {
            return _userGroupKey;
        }

        public string GetVariation()
        {
            return _variation;
        }

        public string GetEndPointVersion()
        {
            return _endPointVersion;
        }
    }
}
