/*
 * Holds a receipt check's status and parsed receipt data, with tests for a clearly valid result
 * and a clearly rejected one.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DrumsScripts.Store 
{
    public struct VerifyReceiptResult
    {
        public ReceiptStatus ReceiptStatus;
        public JToken ReceiptInfo;
    
        public bool IsValide()
        {
            return ReceiptStatus == ReceiptStatus.Valid && ReceiptInfo != null;
        }

        /// <summary>
        /// A Valid status with null ReceiptInfo makes both checks false.
        /// </summary>
        public bool IsExplicitWrong()
        {
            return
                ReceiptStatus == ReceiptStatus.JsonNotReadable ||
                ReceiptStatus == ReceiptStatus.MalformedOrMissingData ||
                ReceiptStatus == ReceiptStatus.ReceiptCouldNotBeAuthenticated ||
                ReceiptStatus == ReceiptStatus.SecretNotMatching;
        }
    }
}
