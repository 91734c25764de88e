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
        private readonly int _freeTrialPeriod;
        private readonly SubscriptionDuration _subscriptionDuration;
        private readonly string _isoCurrencyCode;
        private readonly decimal _localizedPrice;
        
        public SubscriptionDetails(string localizedPriceString, int freeTrialPeriod,
            SubscriptionDuration subscriptionDuration, string isoCurrencyCode, decimal localizedPrice)
        {
            Precondition.CheckNotNull(localizedPriceString);
            Precondition.CheckNotNull(isoCurrencyCode);

            _localizedPriceString = localizedPriceString;
            _freeTrialPeriod = freeTrialPeriod;
            _subscriptionDuration = subscriptionDuration;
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
