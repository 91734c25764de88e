/*
 * Holds one fixed track id string as a shared public constant.
 */
using UnityEngine;

namespace DrumsScripts.FeatureDiscovery
{
    public static class FeatureConstants
    {
        public static readonly string CataloguePlayMusicTrackId = "438cf144-59cf-11e8-9c2d-fa7ae01bbebc";
    }
}
