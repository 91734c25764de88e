/*
 * Raised when the purchase layer is initialised; it carries no data.
 */
namespace DrumsScripts.Store
{
    public delegate void OnInAppInitialized();
}
