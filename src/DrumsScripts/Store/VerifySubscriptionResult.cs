/*
 * Single-flag result of a subscription check; as a struct field, the flag defaults to false.
 */
namespace DrumsScripts.Store
{
    public struct VerifySubscriptionResult
    {
        public bool HasSubsciription;
    }
}
