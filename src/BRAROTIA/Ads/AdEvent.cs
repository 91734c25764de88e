/*
 * Carries the ad service, placement name, id and type of an ad requested or ad displayed game
 * event. ToJSONString serializes the four public fields with JsonUtility, so the snake_case field
 * names become the JSON keys.
 */
using System;

namespace BRAROTIA.Ads {

    using UnityEngine;

// Value of the ad requested / ad displayed game events
    [Serializable]
    public class AdEvent {
        public string ad_service;
        public string placement_name;
        public string placement_id;
        public string placement_type;

        public AdEvent(string adServiceName, string placementName, string placementId, string placementType) {
            ad_service = adServiceName;
            placement_name = placementName;
            placement_id = placementId;
            placement_type = placementType;
        }

        public string ToJSONString() {
            return JsonUtility.ToJson(this);
        }
    }

}
