/*
 * Lifecycle of the purchase layer; Initializing is the zero value.
 */
namespace DrumsScripts.Store
{
    public enum InAppManagerStatus
    {
        Initializing,
        Initialized,
        Error
    }
}
