/*
 * Requests a subscription A/B test result, exposes it when present, and gives the SKU, raising an
 * event when the SKU changes.
 */
using System;
using JetBrains.Annotations;

namespace DrumsScripts.SubscriptionAbTest
{
    public interface SubscriptionAbTestManager
    {
        event Action OnSkuChanged;

        void Request(Action callback);

        [CanBeNull]
        SubscriptionAbTestResult GetResult();

        string GetSku();
    }
}
