/*
 * Persists only the list of discovered features, read and written whole.
 */
using System.Collections.Generic;

namespace DrumsScripts.FeatureDiscovery
{
    public interface FeatureDiscoveryStorage
    {
        List<Feature> ReadFeaturesDiscovered();
        void WriteFeaturesDiscovered(List<Feature> featuresDiscovered);
    }
}
