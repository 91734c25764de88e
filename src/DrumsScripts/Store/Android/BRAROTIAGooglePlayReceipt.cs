/*
 * Serializable shapes that let JsonUtility read a Google Play receipt in layers. The receipt's
 * Payload is a JSON string with a json field, and that inner JSON holds the package name, product
 * id and purchase token.
 */
using System;
using UnityEngine;

namespace DrumsScripts.Store.Android
{
    // Default Unity classes just for reading.
    [Serializable]
    public class BRAROTIAGooglePlayReceipt
    {
        [SerializeField]
        public string TransactionID;
        [SerializeField]
        public string Payload;

        /// <summary>
        /// Assigned by GetGooglePlaySubInfosFromJsonString after the two nested strings have been
        /// parsed.
        /// </summary>
        public BRAROTIAGooglePlayReceiptPayload ReceiptPayload;
    }

    [Serializable]
    public class BRAROTIAGooglePlayReceiptPayloadContainer
    {
        [SerializeField]
        public string json;
    }

    [Serializable]
    public class BRAROTIAGooglePlayReceiptPayload
    {
        [SerializeField]
        public string packageName;
        [SerializeField]
        public string productId;
        [SerializeField]
        public string purchaseToken;
    }
}
