/*
 * Sends purchase details to a remote validation service and reports a result per SKU.
 * GooglePlaySubInfos unpacks a receipt string in three JsonUtility passes into a SKU, a purchase
 * token and a store type of inapp or subs. The verificator builds one JSON POST with the
 * installation id, the app bundle id and every item, and adds app id and key headers. It sends the
 * request in a coroutine on the supplied MonoBehaviour and, on success, gives completion a map
 * from SKU to validated flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Purchasing;

namespace DrumsScripts.Store.Android
{ 
    /// <summary>
    /// Gather required infos for subscription sent to the end dashboard.
    /// </summary>
    public class GooglePlaySubInfos
    {
        public readonly string Sku;
        public readonly string PurchaseToken;
        public readonly string InAppType;

        /// <summary>
        /// Only non-consumable and subscription products are accepted. Any other ProductType,
        /// consumables included, throws ArgumentOutOfRangeException.
        /// </summary>
        public GooglePlaySubInfos(string sku, string purchaseToken, ProductType productType)
        {
            Sku = sku;
            PurchaseToken = purchaseToken;
            
            switch (productType)
            {
                case ProductType.NonConsumable:
                    InAppType = "inapp";
                    break;
                case ProductType.Subscription:
                    InAppType = "subs";
                    break;
                default:
                    throw new ArgumentOutOfRangeException("productType", productType, null);
            }
        }

        /// <summary>
        /// The payload is nested twice: the receipt's Payload string is parsed for its json field,
        /// and that string is parsed again for product id and token.
        /// </summary>
        public static GooglePlaySubInfos GetGooglePlaySubInfosFromJsonString(string json, ProductType inAppType)
        {
            BRAROTIAGooglePlayReceipt receipt = JsonUtility.FromJson<BRAROTIAGooglePlayReceipt>(json);
            BRAROTIAGooglePlayReceiptPayloadContainer receiptPayloadContainer =
                JsonUtility.FromJson<BRAROTIAGooglePlayReceiptPayloadContainer>(receipt.Payload);

            receipt.ReceiptPayload = JsonUtility.FromJson<BRAROTIAGooglePlayReceiptPayload>(receiptPayloadContainer.json);
            
            return new GooglePlaySubInfos(receipt.ReceiptPayload.productId, receipt.ReceiptPayload.purchaseToken,
                inAppType);
        }
    }

    /// <summary>
    /// Manages the verification of subscriptions with the server.
    /// </summary>
    public class BRAROTIAGooglePlaySubscriptionVerificator
    {
        /// <summary>
        /// The MonoBehaviour hosts the request coroutine, so it must stay alive and active for a
        /// result to arrive. endInstallationId defaults to null and is only stored, while the
        /// request body uses EventInstallationId.
        /// </summary>
        public BRAROTIAGooglePlaySubscriptionVerificator(MonoBehaviour monoBehaviour, string endAppId, string endAppKey,
            string eventInstallationId, string endInstallationId = null)
        {
            MonoBehaviour = monoBehaviour;
            EndAppId = endAppId;
            EndAppKey = endAppKey;
            EventInstallationId = eventInstallationId;
            EndInstallationId = endInstallationId;
        }

        #region private properties

        public string EndAppId { get; private set; }
        public string EndAppKey { get; private set; }
        public string EventInstallationId { get; private set; }
        public string EndInstallationId { get; private set; }

        public MonoBehaviour MonoBehaviour { get; private set; }

        #endregion private properties


        /// <summary>
        /// Function to verify the subscription with the server
        /// </summary>
        /// <param name="subsInfos">The subscriptions to verify.</param>
        /// <param name="completion">Called with the validation result for each sku.</param>
        public void VerifySubscription(List<GooglePlaySubInfos> subsInfos, Action<Dictionary<string, bool>> completion)
        {
            // Every call takes the network path, whatever the platform.
            VerifySubscriptionAndroidRuntime(subsInfos, completion);
        }

        private void VerifySubscriptionEditorRuntime(List<GooglePlaySubInfos> subsInfos,
            Action<Dictionary<string, bool>> completion)
        {
            IEnumerator enumerator = FakeServerValidation(subsInfos, completion);
            MonoBehaviour.StartCoroutine(enumerator);
        }

        /// <summary>
        /// Waits two seconds, then reports every SKU as validated. A duplicate SKU in the list
        /// makes Dictionary.Add throw.
        /// </summary>
        private IEnumerator FakeServerValidation(List<GooglePlaySubInfos> subsInfos,
            Action<Dictionary<string, bool>> completion)
        {
            yield return new WaitForSeconds(2.0f);
            Dictionary<string, bool> fakeResult = new Dictionary<string, bool>();
            
            for (int i = 0; i < subsInfos.Count; i++)
            {
                GooglePlaySubInfos subsInfo = subsInfos[i];
                fakeResult.Add(subsInfo.Sku, true);
            }
            
            completion(fakeResult);
        }

        private void VerifySubscriptionAndroidRuntime(List<GooglePlaySubInfos> subsInfos,
            Action<Dictionary<string, bool>> completion)
        {
            // Body shape: install_id and bundle at the top level, plus an in_apps array whose
            // items each carry sku, token and inapp_type.
            Dictionary<string, object> dataSend = new Dictionary<string, object>
            {
                { "install_id", EventInstallationId },
                { "bundle", Application.identifier }
            };
            List<Dictionary<string, string>> inApps = new List<Dictionary<string, string>>();

            for (int i = 0; i < subsInfos.Count; i++)
            {
                GooglePlaySubInfos subsInfo = subsInfos[i];
                Dictionary<string, string> inAppInfos = new Dictionary<string, string>
                {
                    { "sku", subsInfo.Sku },
                    { "token", subsInfo.PurchaseToken },
                    { "inapp_type", subsInfo.InAppType }
                };
                inApps.Add(inAppInfos);
            }

            dataSend.Add("in_apps", inApps);
            string postData = JsonConvert.SerializeObject(dataSend);
            // Encoded as UTF-8 bytes for the raw upload handler. AddCustomHeaders declares the
            // body as JSON.
            byte[] bytes = new UTF8Encoding().GetBytes(postData);
            // Debug.isDebugBuild selects the development endpoint in development builds and the
            // production endpoint otherwise.
            UnityWebRequest request = new UnityWebRequest(GetVerifyUrl(Debug.isDebugBuild))
            {
                uploadHandler = new UploadHandlerRaw(bytes),
                downloadHandler = new DownloadHandlerBuffer(),
                method = "POST"
            };
            AddCustomHeaders(request);

            // The callback reads the captured request rather than its argument. Both are the same
            // object, and the callback runs before POST disposes it.
            MonoBehaviour.StartCoroutine(POST(request,
                result =>
                {
                    // completion runs only when the request succeeded at both the network and the
                    // HTTP level.
                    if (!request.isNetworkError && !request.isHttpError)
                    {
                        Dictionary<string, bool> verificationResult = new Dictionary<string, bool>();
                        string jsonResult = request.downloadHandler.text;
                        JObject jResult = JObject.Parse(jsonResult);
                        // Expects a top-level validation array whose items carry sku and
                        // validated. A missing key throws inside the callback, and a repeated SKU
                        // makes Add throw.
                        JArray validations = jResult["validation"].ToObject<JArray>();
                        for (int i = 0; i < validations.Count; i++)
                        {
                            JToken jInApp = validations[i];
                            verificationResult.Add(jInApp["sku"].ToObject<string>(),
                                jInApp["validated"].ToObject<bool>());
                        }

                        completion(verificationResult);
                    }
                }));
        }

        /// <summary>
        /// Disposes the request once completion returns, so completion must read the response
        /// synchronously.
        /// </summary>
        private IEnumerator POST(UnityWebRequest request, Action<UnityWebRequest> completion)
        {
            using (request)
            {
                yield return request.SendWebRequest();
                completion(request);
            }
        }

        private void AddCustomHeaders(UnityWebRequest request)
        {
            // JSON content type plus the app id and key headers, the same on every request.
            request.SetRequestHeader("Content-Type", "application/json");
            request.SetRequestHeader("X-End-App-Id", EndAppId);
            request.SetRequestHeader("X-End-Key", EndAppKey);
        }

        private static string GetVerifyUrl(bool isDevelopementBuild)
        {
            return isDevelopementBuild
                ? "https://dev.validation-server.example/0.4/in_app/validation/android"
                : "https://validation-server.example/0.4/in_app/validation/android";
        }
    } 
}
