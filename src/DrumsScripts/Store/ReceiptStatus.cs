/*
 * Unknown and None are negative, so they lie outside the server's codes of 0 and 21000 upward.
 */
namespace DrumsScripts.Store
{
    /// <summary>
    /// All the possible outcomes of a receipt verification,
    /// given by the receipt validation server
    /// </summary>
    public enum ReceiptStatus
    {
        Unknown = -2,
        None = -1,
        Valid = 0,
        /// <summary>
        /// Casting a server integer that is not listed here yields an unnamed value, so a switch
        /// needs a default case.
        /// </summary>
        JsonNotReadable = 21000,
        MalformedOrMissingData = 21002,
        ReceiptCouldNotBeAuthenticated = 21003,
        SecretNotMatching = 21004,
        ReceiptServerUnavailable = 21005,
        SubscriptionExpired = 21006,
        TestReceipt = 21007,
        ProductionEnvironment = 21008
    }
}
