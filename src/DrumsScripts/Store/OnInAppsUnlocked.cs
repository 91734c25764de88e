/*
 * Unlock callback that passes the in-app id which became available.
 */
namespace DrumsScripts.Store
{
    public delegate void OnInAppsUnlocked(string inappId);
}
