/*
 * Serializable shapes for StoreKit transaction JSON read by JsonUtility. The field names are
 * lowercase with underscores because JsonUtility matches JSON keys to field names exactly.
 */
using System;
using UnityEngine;

namespace DrumsScripts.Store
{
    /// <summary>
    /// Class only used to deserialized StoreKit plugin data.
    /// </summary>
    [Serializable]
    public class AllTransactionParam
    {
        public SKPaymentTransactionParam[] allTransactionParam;
    }

    [Serializable]
    public class SKPaymentTransactionParam
    {
        public string transaction_identifier;
        public string product_identifier;
        public double transaction_date;
        public string transaction_state;
        public OriginalSKPaymentTransactionParam original_transaction;

        /// <summary>
        /// Serializes with JsonUtility, so only these public fields, including the nested original
        /// transaction, appear in the output.
        /// </summary>
        public string ToJSONString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    [Serializable]
    public class OriginalSKPaymentTransactionParam
    {
        public string transaction_identifier;
        public string product_identifier;
        public double transaction_date;
        public string transaction_state;
    }
}
