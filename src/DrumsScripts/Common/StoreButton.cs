/*
 * Shows its object only while InAppManager reports no subscription. It rechecks on every lock and
 * unlock event, subscribing in Awake and unsubscribing in OnDestroy.
 */
using DrumsScripts.DrumsScene;
using DrumsScripts.Store;
using UnityEngine;

namespace DrumsScripts.Common
{
    public class StoreButton : MonoBehaviour
    {
        private InAppManager _inAppManager;

        //unity api
        private void Awake()
        {
            _inAppManager = DrumsSceneGraph.GetInAppManager();
            _inAppManager.OnInAppsLockedDelegate += OnInAppLocked;
            _inAppManager.OnInAppsUnlockedDelegate += OnInAppUnlocked;
            // Visibility is set immediately so it is right before any event arrives.
            gameObject.SetActive(!_inAppManager.IsSubscribe());
        }

        //unity api
        private void OnDestroy()
        {
            _inAppManager.OnInAppsLockedDelegate -= OnInAppLocked;
            _inAppManager.OnInAppsUnlockedDelegate -= OnInAppUnlocked;
        }

        /// <summary>
        /// The in-app id is ignored; visibility is recomputed from overall subscription state.
        /// </summary>
        private void OnInAppLocked(string inAppId)
        {
            gameObject.SetActive(!_inAppManager.IsSubscribe());
        }

        private void OnInAppUnlocked(string inAppId)
        {
            gameObject.SetActive(!_inAppManager.IsSubscribe());
        }
    }
}
