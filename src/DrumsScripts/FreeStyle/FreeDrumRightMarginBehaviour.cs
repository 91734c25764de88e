/*
 * Keeps a RectTransform's right inset in step with subscription status. On Awake it subscribes to
 * the in-app manager's lock and unlock callbacks and applies the margin once. Each callback
 * reapplies the margin whatever in-app id it receives, and OnDestroy removes both handlers.
 */
using DrumsScripts.DrumsScene;
using DrumsScripts.Store;
using UnityEngine;

namespace DrumsScripts.FreeStyle
{
    public class FreeDrumRightMarginBehaviour : MonoBehaviour
    {
        [SerializeField] private RectTransform _rectTransform;
        [SerializeField] private float _marginRightSubscribed;
        [SerializeField] private float _marginRightFree;
        
        private InAppManager _inAppManager;

        private void Awake()
        {
            _inAppManager = DrumsSceneGraph.GetInAppManager();
            _inAppManager.OnInAppsLockedDelegate += OnInAppLocked;
            _inAppManager.OnInAppsUnlockedDelegate += OnInAppUnlocked;
            
            SyncMarginActive();
        }

        private void OnDestroy()
        {
            _inAppManager.OnInAppsLockedDelegate -= OnInAppLocked;
            _inAppManager.OnInAppsUnlockedDelegate -= OnInAppUnlocked;
        }

        private void OnInAppLocked(string inAppId)
        {
            SyncMarginActive();
        }
        
        private void OnInAppUnlocked(string inAppId)
        {
            SyncMarginActive();
        }

        private void SyncMarginActive()
        {
            // The subscription state is read fresh on every sync rather than taken from the
            // callback's in-app id.
            bool isSubscribed = _inAppManager.IsSubscribe();
            float marginState = isSubscribed ? _marginRightSubscribed : _marginRightFree;
            
            // The current width is kept and only the right inset changes. For example, a margin of
            // 40 puts the right edge 40 units inside the parent's right edge.
            _rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, marginState, _rectTransform.rect.width);
        }
    }
}
