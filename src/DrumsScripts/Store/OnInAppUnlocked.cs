/*
 * Holds OnInAppsLocked, the lock callback, which passes the affected in-app id.
 */
namespace DrumsScripts.Store
{
    public delegate void OnInAppsLocked(string inappId);
}
