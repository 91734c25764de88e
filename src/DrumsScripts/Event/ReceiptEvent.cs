/*
 * A store receipt sent as the inapp_receipt event: the product and its receipt, as JSON.
 */
using System;
using UnityEngine;

namespace DrumsScripts.Event
{
    [Serializable]
    public class ReceiptEvent
    {
        public string product_identifier;
        public string receipt;

        public string ToJSONString()
        {
            return JsonUtility.ToJson(this);
        }
    }
}
