/*
 * Purchase layer over Unity IAP. It exposes the init status, subscription state and details, and
 * products by id. It buys with an optional payment callback and restores past purchases. It raises
 * events on init, on lock and on unlock.
 */
using System;
using UnityEngine.Purchasing;

namespace DrumsScripts.Store
{
    public interface InAppManager
    {
        event OnInAppsUnlocked OnInAppsUnlockedDelegate;
        event OnInAppsLocked OnInAppsLockedDelegate;
        event OnInAppInitialized OnInAppInitializedDelegate;

        InAppManagerStatus GetStatus();

        bool IsSubscribe();

        Product ProductForId(string id);

        SubscriptionDetails GetSubscriptionDetails(string sku);

        void CheckIsConfigValidated();

        InAppData Buy(string productId, Action<Payment.Result> callback = null);

        void Restore(Action<bool> callback);
    }
}
