/*
 * Decides which subscription SKU to offer by asking a remote service for a price variation and
 * putting a platform SKU prefix in front of it. The constructor restores a saved result through
 * the repository, so GetSku has a value at once: the saved variation or the default. Request posts
 * one JSON request through the async job executor, but only while no result is held. A valid
 * answer replaces the SKU, is saved, and raises OnSkuChanged. The AddOn supplies the request body,
 * the headers and the check that a SKU exists for the current store.
 */
using System;
using System.Collections;
using DrumsScripts.Async;
using DrumsScripts.Common;
using JetBrains.Annotations;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Networking;

namespace DrumsScripts.SubscriptionAbTest
{
    public class SubscriptionAbTestManagerImpl : SubscriptionAbTestManager
    {
        private readonly string _endPoint;
        private readonly string _endPointVersion;
        private readonly string _testKey;

        private readonly string _skuPrefix;

        private readonly int _timeoutSeconds;

        private readonly SubscriptionAbTestRepository _subscriptionAbTestRepository;

        private readonly AsyncJobExecutor _asyncJobExecutor;

        private readonly AddOn _addOn;

        /// <summary>
        /// Null until a valid answer arrives or one is loaded from storage; while it is set,
        /// Request does nothing.
        /// </summary>
        [CanBeNull]
        private SubscriptionAbTestResult _subscriptionAbTestResult;

        private Action _onSkuChanged;

        /// <summary>
        /// Always the prefix plus a variation. It starts from the stored or default variation and
        /// changes only when a fetched variation passes IsSkuValid.
        /// </summary>
        private string _sku;

        public SubscriptionAbTestManagerImpl(string endPoint, string endPointVersion, string testKey, string skuPrefix, string variationDefault, int timeoutSeconds, SubscriptionAbTestRepository subscriptionAbTestRepository, AsyncJobExecutor asyncJobExecutor, AddOn addOn)
        {
            Precondition.CheckNotNull(endPoint);
            Precondition.CheckNotNull(endPointVersion);
            Precondition.CheckNotNull(testKey);
            Precondition.CheckNotNull(skuPrefix);
            Precondition.CheckNotNull(variationDefault);
            Precondition.CheckNotNull(subscriptionAbTestRepository);
            Precondition.CheckNotNull(asyncJobExecutor);
            Precondition.CheckNotNull(addOn);

            _endPoint = endPoint;
            _endPointVersion = endPointVersion;
            _testKey = testKey;
            _skuPrefix = skuPrefix;
            _timeoutSeconds = timeoutSeconds;
            _subscriptionAbTestRepository = subscriptionAbTestRepository;
            _asyncJobExecutor = asyncJobExecutor;
            _addOn = addOn;

            // A stored result means the test was already resolved on this device, so its variation
            // is used without a network call.
            _subscriptionAbTestResult = _subscriptionAbTestRepository.LoadSubscriptionAbTestResult();

            if (_subscriptionAbTestResult != null)
            {
                string variation = _subscriptionAbTestResult.GetVariation();
                _sku = CreateSkuFromVariation(variation);
            }
            else
            {
                _sku = CreateSkuFromVariation(variationDefault);
            }
        }

        public event Action OnSkuChanged
        {
            add => _onSkuChanged += value;
            remove => _onSkuChanged -= value;
        }

        /// <summary>
        /// Returns at once, without invoking callback, when a result is already held. Otherwise
        /// callback runs when the request errors or a response is handled, and also when the job
        /// reports that it did not succeed.
        /// </summary>
        public void Request(Action callback)
        {
            if (_subscriptionAbTestResult != null)
            {
                return;
            }

            SubscriptionAbTestRequestBody requestBody = _addOn.CreateSubscriptionAbTestRequestBody();
            IEnumerator iEnumerator = CreateRequestEnumerator(requestBody, callback);
            AsyncJob job = new AsyncJob(iEnumerator, succeeded =>
            {
                if (!succeeded)
                {
                    callback();
                }
            });
            _asyncJobExecutor.Execute(job);
        }

        public SubscriptionAbTestResult GetResult()
        {
            return _subscriptionAbTestResult;
        }

        public string GetSku()
        {
            return _sku;
        }

        private IEnumerator CreateRequestEnumerator(SubscriptionAbTestRequestBody requestBody, Action callback)
        {
            // JsonUtility serializes the body's public fields by name, so their snake_case names
            // become the JSON keys sent to the service.
            string jsonParameters = JsonUtility.ToJson(requestBody);

            UnityWebRequest request = new UnityWebRequest(_endPoint)
            {
                uploadHandler = new UploadHandlerRaw(new System.Text.UTF8Encoding().GetBytes(jsonParameters)),
                downloadHandler = new DownloadHandlerBuffer(),
                method = "POST",
                timeout = _timeoutSeconds
            };

            // Headers are set before sending because a UnityWebRequest cannot be changed once
            // SendWebRequest has started.
            _addOn.AddCustomHeaders(request);

            // The using block disposes the request after the response has been read or the error
            // handled.
            using (request)
            {
                yield return request.SendWebRequest();

                // isHttpError covers responses with status 400 or above. On any error the current
                // SKU and result stay as they were and OnSkuChanged is not raised.
                if (request.isNetworkError || request.isHttpError)
                {
                    callback();
                }
                else
                {
                    string text = request.downloadHandler.text;

                    // Reads variation, user_group_key and test_id from the response object. The
                    // SKU is built from the variation, e.g. prefix "abc." and variation "x" give
                    // "abc.x".
                    JObject data = JObject.Parse(text);

                    string variation = data["variation"].ToObject<string>();

                    string userGroupKey = data["user_group_key"].ToObject<string>();

                    string testId = data["test_id"].ToObject<string>();

                    // Check that the SKU asked is not a SKU that is incompatible (it could be a SKU on the other store)
                    string sku = CreateSkuFromVariation(variation);
                    bool isSkuValid = _addOn.IsSkuValid(sku);
                    // Only a SKU known to this platform's store is adopted and persisted.
                    // Otherwise the result is cleared and _sku keeps its previous value, so a
                    // later Request asks the service again.
                    if (isSkuValid)
                    {
                        _sku = sku;

                        _subscriptionAbTestResult = new SubscriptionAbTestResultImpl(variation, _testKey, testId, userGroupKey, _endPointVersion);

                        _subscriptionAbTestRepository.SaveSubscriptionAbTestResult(_subscriptionAbTestResult);
                    }
                    else
                    {
                        _subscriptionAbTestResult = null;
                    }

                    // callback runs before OnSkuChanged subscribers are told, and both fire even
                    // when the fetched SKU was rejected.
                    callback();

                    _onSkuChanged?.Invoke();
                }
            }
        }

        /// <summary>
        /// Plain concatenation; no separator is added.
        /// </summary>
        private string CreateSkuFromVariation(string variation)
        {
            return _skuPrefix + variation;
        }

        #region AddOn

        /// <summary>
        /// Platform hooks for the SKU membership check, the request body and the extra request
        /// headers.
        /// </summary>
        public interface AddOn
        {
            bool IsSkuValid(string sku);

            SubscriptionAbTestRequestBody CreateSubscriptionAbTestRequestBody();

            void AddCustomHeaders(UnityWebRequest request);
        }

        #endregion
    }
}
