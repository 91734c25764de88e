/*
 * A feature's discovery stage. NotToDiscover is 0, so an unset value lands there.
 */
namespace DrumsScripts.FeatureDiscovery
{
    public enum DiscoveryState
    {
        NotToDiscover = 0,
        ToDiscover = 1,
        Discovered = 2
    }
}
