/*
 * Holds an ad event until MoPub reports that its ad was shown. The constructor subscribes to the
 * interstitial and rewarded video shown events. HandleNewEventData stores the event under its
 * placement_id, and a shown callback with the same ad unit id removes the entry and sends it as an
 * AdDisplayed game event.
 */
using System.Collections.Generic;

using UnityEngine;

namespace BRAROTIA.Ads {
    using BRAROTIA.GameEvent;

// Holds a display request until MoPub reports the ad as shown, then sends the ad displayed game event.
    public class BRAROTIAMoPubEventWaiter {
        private readonly Dictionary<string, AdEvent> _pendingEvents = new Dictionary<string, AdEvent>();

        public BRAROTIAMoPubEventWaiter(MonoBehaviour coroutineLauncher) {
            MoPubManager.OnInterstitialShownEvent += OnAdShown;
            MoPubManager.OnRewardedVideoShownEvent += OnAdShown;
        }

        public void HandleNewEventData(AdEvent data) {
            // A second event for the same placement id overwrites the first, so only the latest
            // one is sent.
            _pendingEvents[data.placement_id] = data;
        }

        private void OnAdShown(string adUnitId) {
            AdEvent data;
            // Shown callbacks for ad units with no pending event are ignored. Removing the entry
            // means that a repeated callback does not send the event twice.
            if (!_pendingEvents.TryGetValue(adUnitId, out data)) {
                return;
            }
            _pendingEvents.Remove(adUnitId);
            Send(data);
        }

        private static void Send(AdEvent data) {
            GameEventSender.Instance().SendEvent(EventType.AdDisplayed, data.ToJSONString());
        }
    }

}
