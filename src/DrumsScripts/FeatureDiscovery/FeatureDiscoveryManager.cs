/*
 * Reads a feature's state, moves it to Discovered or ToDiscover, and raises an event carrying a
 * feature and a state.
 */
using System;

namespace DrumsScripts.FeatureDiscovery
{
    public interface FeatureDiscoveryManager
    {
        event Action<Feature, DiscoveryState> DiscoveryStateChangeEvent;
        DiscoveryState GetDiscoveryState(Feature feature);
        void MarkFeatureAsDiscovered(Feature feature);
        void MarkFeatureAsToDiscover(Feature feature);
    }
}
