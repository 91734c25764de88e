/*
 * Holds store product identifiers and builds platform-specific SKUs for A/B-tested offers. A
 * variation suffix is appended to a per-platform prefix chosen by DeviceTarget. Two list builders
 * return the full sets of subscription and non-consumable variation SKUs. The fixed Google Play
 * premium pass ids are complete identifiers and never go through this prefixing.
 */
using System.Collections.Generic;
using DrumsScripts.Devices;

namespace DrumsScripts.Store
{
    /// <summary>
    /// Gather const about In app product.
    /// </summary>
    public class InAppConst
    {
        /// <summary>
        /// Each prefix ends with a dot, so appending a variation such as
        /// subscription.weekly.07.04.99 needs no separator.
        /// </summary>
        private const string InAppAbTestSkuPrefixIos = "appstore.com.brarotia.drumapp.";
        private const string InAppAbTestSkuPrefixAndroid = "gplay.com.brarotia.drum.";
        
        /// <summary>
        /// Suffixes only. GetInAppVariationSku turns each one into a SKU by prepending the platform
        /// prefix.
        /// </summary>
        public const string VariationStoreSubsWeekly_07_04_99 = "subscription.weekly.07.04.99";
        public const string VariationStoreSubsWeekly_07_07_99 = "subscription.weekly.07.07.99";
        public const string VariationStoreSubsWeekly_07_09_99 = "subscription.weekly.07.09.99";

        public const string VariationStoreSubsMonthly_00_12_99 = "subscription.monthly.00.12.99";
        public const string VariationStoreSubsMonthly_07_19_99 = "subscription.monthly.07.19.99";
        public const string VariationStoreSubsMonthly_07_29_99 = "subscription.monthly.07.29.99";
        public const string VariationStoreSubsMonthly_07_39_99 = "subscription.monthly.07.39.99";

        /// <summary>
        /// The single biannual variation, included in GetSubscriptionAbTestSkus.
        /// </summary>
        public const string VariationStoreSubsBiannually_00_39_99 = "subscription.biannually.00.39.99";

        public const string VariationStoreSubsAnnually_07_49_99 = "subscription.annually.07.49.99";
        public const string VariationStoreSubsAnnually_07_79_99 = "subscription.annually.07.79.99";
        public const string VariationStoreSubsAnnually_07_99_99 = "subscription.annually.07.99.99";

        /// <summary>
        /// The only non-consumable variation, used by GetNonConsumableAbTestSkus.
        /// </summary>
        public const string VariationStoreNonconsumable_00_49_99 = "nonconsumable.00.49.99";

        /// <summary>
        /// Full product ids rather than suffixes, and not part of either list builder.
        /// </summary>
        public const string WeeklyPremiumPassId = "googleplay.com.brarotia.drum.weeklypremiumsub";
        public const string WeeklyPremiumPassIdExtendedTrial1 = "googleplay.com.brarotia.drum.weeklypremiumsub.extendedfreetrial1";
        public const string WeeklyPremiumPassIdExtendedTrial2 = "googleplay.com.brarotia.drum.weeklypremiumsub.extendedfreetrial2";
        
        /// <summary>
        /// Same as the ids above except for the trailing .3 segment.
        /// </summary>
        public const string OldWeeklyPremiumPassId = "googleplay.com.brarotia.drum.weeklypremiumsub.3";
        public const string OldWeeklyPremiumPassIdExtendedTrial1 = "googleplay.com.brarotia.drum.weeklypremiumsub.extendedfreetrial1.3";
        public const string OldWeeklyPremiumPassIdExtendedTrial2 = "googleplay.com.brarotia.drum.weeklypremiumsub.extendedfreetrial2.3";
        
        public const string AnuallyPremiumPassId = "googleplay.com.brarotia.drum.annuallypremiumsub";

        /// <summary>
        /// Only Android and Ios are supported; any other DeviceTarget throws.
        /// </summary>
        public static string GetSubscriptionAbTestSkuPrefix(DeviceTarget deviceTarget)
        {
            switch (deviceTarget) {
                case DeviceTarget.Android:
                    return InAppAbTestSkuPrefixAndroid;
                case DeviceTarget.Ios:
                    return InAppAbTestSkuPrefixIos;
                
                default: 
                    throw new System.Exception("Unkown device target : " + deviceTarget);
            }
        }

        /// <summary>
        /// Plain concatenation of prefix and variation. An unsupported target throws before any
        /// string is built.
        /// </summary>
        public static string GetInAppVariationSku(string variation, DeviceTarget deviceTarget)
        {
            string prefix = GetSubscriptionAbTestSkuPrefix(deviceTarget);
            return prefix + variation;
        }

        /// <summary>
        /// Returns eleven SKUs, all with the same platform prefix, in this fixed order: three
        /// weekly, four monthly, one biannual and three annual. A new subscription constant is only
        /// included if it is also added here.
        /// </summary>
        public static List<string> GetSubscriptionAbTestSkus(DeviceTarget deviceTarget)
        {
            List<string> ret = new List<string>();
            
            ret.Add(GetInAppVariationSku(VariationStoreSubsWeekly_07_04_99, deviceTarget));
            ret.Add(GetInAppVariationSku(VariationStoreSubsWeekly_07_07_99, deviceTarget));
            ret.Add(GetInAppVariationSku(VariationStoreSubsWeekly_07_09_99, deviceTarget));
            
            ret.Add(GetInAppVariationSku(VariationStoreSubsMonthly_00_12_99, deviceTarget));
            ret.Add(GetInAppVariationSku(VariationStoreSubsMonthly_07_19_99, deviceTarget));
            ret.Add(GetInAppVariationSku(VariationStoreSubsMonthly_07_29_99, deviceTarget));
            ret.Add(GetInAppVariationSku(VariationStoreSubsMonthly_07_39_99, deviceTarget));
            
            ret.Add(GetInAppVariationSku(VariationStoreSubsBiannually_00_39_99, deviceTarget));
            
            ret.Add(GetInAppVariationSku(VariationStoreSubsAnnually_07_49_99, deviceTarget));
            ret.Add(GetInAppVariationSku(VariationStoreSubsAnnually_07_79_99, deviceTarget));
            ret.Add(GetInAppVariationSku(VariationStoreSubsAnnually_07_99_99, deviceTarget));

            return ret;
        }

        /// <summary>
        /// Returns a one-element list holding the single non-consumable variation SKU.
        /// </summary>
        public static List<string> GetNonConsumableAbTestSkus(DeviceTarget deviceTarget)
        {
            List<string> ret = new List<string>();
            
            ret.Add(GetInAppVariationSku(VariationStoreNonconsumable_00_49_99, deviceTarget));
            
            return ret;
        }
    }
}
