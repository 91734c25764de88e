/*
 * Wraps another InAppManager and shows a full-screen loader while Buy or Restore runs, hiding it
 * when the wrapped callback fires. All other calls pass straight through. The constructor
 * subscribes to the inner manager's three events and re-raises them, so listeners can attach to
 * the wrapper alone.
 */
using System;
using DrumsScripts.Common;
using DrumsScripts.Screen;
using UnityEngine.Purchasing;

namespace DrumsScripts.Store
{
    public class InAppManagerWrapperWithLoader : InAppManager
    {
        private readonly ScreenManager _screenManager;
        private readonly InAppManager _inAppManager;

        public InAppManagerWrapperWithLoader(InAppManager inAppManager, ScreenManager screenManager)
        {
            Precondition.CheckNotNull(inAppManager);
            Precondition.CheckNotNull(screenManager);

            _screenManager = screenManager;
            _inAppManager = inAppManager;

            // Events the inner manager raised before this point, such as an initialization that
            // already finished, are not replayed to the wrapper's listeners.
            _inAppManager.OnInAppInitializedDelegate += InAppManagerOnOnInAppInitializedDelegate;
            _inAppManager.OnInAppsLockedDelegate += InAppManagerOnOnInAppsLockedDelegate;
            _inAppManager.OnInAppsUnlockedDelegate += InAppManagerOnOnInAppsUnlockedDelegate;
        }

        public event OnInAppsUnlocked OnInAppsUnlockedDelegate;
        public event OnInAppsLocked OnInAppsLockedDelegate;
        public event OnInAppInitialized OnInAppInitializedDelegate;

        public InAppManagerStatus GetStatus()
        {
            return _inAppManager.GetStatus();
        }

        public bool IsSubscribe()
        {
            return _inAppManager.IsSubscribe();
        }

        public Product ProductForId(string id)
        {
            return _inAppManager.ProductForId(id);
        }

        public SubscriptionDetails GetSubscriptionDetails(string sku)
        {
            return _inAppManager.GetSubscriptionDetails(sku);
        }

        public InAppData Buy(string productId, Action<Payment.Result> callback = null)
        {
            // The loader hides only when the inner manager invokes the wrapped callback; the
            // caller's callback, if given, runs after hiding.
            _screenManager.ShowLoaderScreen(ScreenTransitionOrientation.None);
            return _inAppManager.Buy(productId, result =>
            {
                _screenManager.HideLoaderScreen(ScreenTransitionOrientation.None);
                callback?.Invoke(result);
            });
        }

        public void CheckIsConfigValidated()
        {
            _inAppManager.CheckIsConfigValidated();
        }

        public void Restore(Action<bool> callback)
        {
            _screenManager.ShowLoaderScreen(ScreenTransitionOrientation.None);
            // Same pattern as Buy, but the caller's callback is always invoked.
            _inAppManager.Restore(b =>
            {
                _screenManager.HideLoaderScreen(ScreenTransitionOrientation.None);
                callback(b);
            });
        }

        /// <summary>
        /// Each forwarder checks for subscribers first, so forwarding with no listeners attached
        /// does nothing.
        /// </summary>
        private void InAppManagerOnOnInAppsUnlockedDelegate(string inappId)
        {
            if (OnInAppsUnlockedDelegate != null)
            {
                OnInAppsUnlockedDelegate(inappId);
            }
        }

        private void InAppManagerOnOnInAppsLockedDelegate(string inappId)
        {
            if (OnInAppsLockedDelegate != null)
            {
                OnInAppsLockedDelegate(inappId);
            }
        }

        private void InAppManagerOnOnInAppInitializedDelegate()
        {
            if (OnInAppInitializedDelegate != null)
            {
                OnInAppInitializedDelegate();
            }
        }
    }
}
