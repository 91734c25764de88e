/*
 * A ScriptableObject asset that lists the application's placements. Both lookups use List.Find, so
 * they return the first match, or null when no placement has that id or name.
 */
using System.Collections.Generic;

namespace BRAROTIA.Ads {

    using UnityEngine;

// Every placement of the application, found by asset name or by current ad unit id
    [CreateAssetMenu(menuName = "BRAROTIA/MoPub/Application Placements")]
    public class BRAROTIAMoPubApplicationPlacementContainer : ScriptableObject {
        public List<Placement> ApplicationPlacements;

        /// <summary>
        /// Keeps the list order and returns an empty array when no placement has the given type.
        /// For example, with two banners and one interstitial, Banner gives the two banner ids.
        /// </summary>
        public static string[] GetPlacementIdsForTypeFromList(PlacementType type, List<Placement> placements) {
            List<string> ids = new List<string>();
            foreach (Placement placement in placements) {
                if (placement.GetPlacementType() == type) {
                    ids.Add(placement.GetPlacementId());
                }
            }
            return ids.ToArray();
        }

        public Placement GetPlacementWithId(string id) {
            return ApplicationPlacements.Find(placement => placement.GetPlacementId() == id);
        }

        public Placement GetPlacementWithName(string placementName) {
            return ApplicationPlacements.Find(placement => placement.name == placementName);
        }
    }

}
