using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace BRAROTIA.Ads {
    using BRAROTIA.GameEvent;

// Holds a display request until MoPub reports the ad as shown, then sends the ad displayed game event.
// A request never shown within the timeout is dropped.
    public class BRAROTIAMoPubEventWaiter {
        private const float ShowTimeout = 30;

        private readonly MonoBehaviour _coroutineLauncher;
        private readonly Dictionary<string, AdEvent> _pendingEvents = new Dictionary<string, AdEvent>();

        public BRAROTIAMoPubEventWaiter(MonoBehaviour coroutineLauncher) {
            _coroutineLauncher = coroutineLauncher;
            MoPubManager.OnInterstitialShownEvent += OnAdShown;
            MoPubManager.OnRewardedVideoShownEvent += OnAdShown;
        }

        public void HandleNewEventData(AdEvent data) {
            // a banner is on screen as soon as it is shown: MoPub tracks no show for it
            if (data.placement_type == PlacementType.Banner.EventStringValue()) {
                Send(data);
                return;
            }
            _pendingEvents[data.placement_id] = data;
            _coroutineLauncher.StartCoroutine(DropWhenNotShown(data));
        }

        private IEnumerator DropWhenNotShown(AdEvent data) {
            yield return new WaitForSeconds(ShowTimeout);
            AdEvent pending;
            if (_pendingEvents.TryGetValue(data.placement_id, out pending) && pending == data) {
                _pendingEvents.Remove(data.placement_id);
            }
        }

        private void OnAdShown(string adUnitId) {
            AdEvent data;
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
