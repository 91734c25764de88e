/*
 * Unknown comes last rather than first, so it is not the zero value.
 */
namespace DrumsScripts.Store
{
    public enum SubscriptionDuration
    {
        Weekly,
        Monthly,
        Annually,
        Biannually,
        Unknown,
    }
}
