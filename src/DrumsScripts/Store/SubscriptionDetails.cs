/*
 * Immutable holder for a subscription offer's store details: the localized price as display text
 * and as a decimal, the ISO currency code, the free trial length and the billing duration. The
 * constructor rejects null price text and null currency code, which is why those getters are
 * marked NotNull. The trial length and price are stored unchecked, so zero or negative values pass
 * through.
 */
using DrumsScripts.Common;
using JetBrains.Annotations;

namespace DrumsScripts.Store
{
    /// <summary>
    /// Gather details about subscription.
    /// </summary>
    public class SubscriptionDetails
    {
        private readonly string _localizedPriceString;
        /// <summary>
        /// Set from trialDurationDays, so it counts days.
        /// </summary>
        private readonly int _freeTrialPeriod;
        private readonly SubscriptionDuration _subscriptionDuration;
        private readonly string _isoCurrencyCode;
        private readonly decimal _localizedPrice;
        
        public SubscriptionDetails(string productLocalizedPrice, int trialDurationDays,
            SubscriptionDuration duration, string isoCurrencyCode, decimal localizedPrice)
        {
            Precondition.CheckNotNull(productLocalizedPrice);
            Precondition.CheckNotNull(isoCurrencyCode);

            _localizedPriceString = productLocalizedPrice;
            _freeTrialPeriod = trialDurationDays;
            _subscriptionDuration = duration;
            _isoCurrencyCode = isoCurrencyCode;
            _localizedPrice = localizedPrice;
        }


        [NotNull]
        public string GetLocalizedPriceString()
        {
            return _localizedPriceString;
        }

        public int GetFreeTrialPeriod()
        {
            return _freeTrialPeriod;
        }

        public SubscriptionDuration GetSubscriptionDuration()
        {
            return _subscriptionDuration;
        }

        [NotNull]
        public string GetIsoCurrencyCode()
        {
            return _isoCurrencyCode;
        }

        public decimal GetLocalizedPrice()
        {
            return _localizedPrice;
        }
    }
}
