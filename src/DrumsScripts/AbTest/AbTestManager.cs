using System;
using System.Collections;
using System.Text;
using DrumsScripts.Common;
using BRAROTIA.GameEvent;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Networking;

namespace DrumsScripts.AbTest
{
    /// <summary>
    /// Ab Test manager service. Use to get an abtest value from an abtest api. This class compute all parameters for request and handle the request.
    /// </summary>
    public class AbTestManager
    {
        private const int DefaultTimeoutDuration = 3; // in second.
        private const string AbTestEndPoint = "https://abtest-api.example/v1";
        private readonly MonoBehaviour _monoBehaviour;
        private readonly AbTestStorage _abTestStorage;
        private int _timeout;

        /// <summary>
        /// AbTestManager constructor. Use to fetch variation of a given ab test
        /// </summary>
        /// <param name="monoBehaviour">Used to start the request. PreCondition Not null</param>
        /// <param name="abTestStorage">Storage of ab test value. PreCondition Not null</param>
        /// <param name="timeout">Request timeout in seconds</param>
        public AbTestManager(MonoBehaviour monoBehaviour, AbTestStorage abTestStorage, int timeout = DefaultTimeoutDuration)
        {
            Precondition.CheckNotNull(monoBehaviour);
            Precondition.CheckNotNull(abTestStorage);

            _monoBehaviour = monoBehaviour;
            _abTestStorage = abTestStorage;
            _timeout = timeout;
        }

        /// <summary>
        ///  Request to AbTest Api to get a variation of a given abTest.
        /// </summary>
        /// <param name="abTestKey">AbTest key of AbTest requested.</param>
        /// <param name="onFailureVariationName">Variation to apply if request failed</param>
        /// <param name="callback">Callback called when request as been done</param>
        public void RequestVariation(string abTestKey, VariationsValue onFailureVariationName, Action<VariationsValue> callback)
        {
            RequestParametersGenerator parametersGenerator = new RequestParametersGenerator(abTestKey);
            RequestParameters parameters = parametersGenerator.GenerateParameters();

            IEnumerator enumerator = CreateRequestVariationEnumerator(parameters, onFailureVariationName, callback);
            _monoBehaviour.StartCoroutine(enumerator);
        }

        private IEnumerator CreateRequestVariationEnumerator(RequestParameters parameters, VariationsValue onFailureVariationName, Action<VariationsValue> callback)
        {
            string jsonParameters = JsonUtility.ToJson(parameters);

            UnityWebRequest request = new UnityWebRequest(AbTestEndPoint)
            {
                uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(jsonParameters)),
                downloadHandler = new DownloadHandlerBuffer(),
                method = UnityWebRequest.kHttpVerbPOST,
                timeout = _timeout
            };

            using (request)
            {
                // Step 1 : Request version from AbTest API.
                yield return request.SendWebRequest();

                // Step 2 : If failure use default variation name
                if (request.isNetworkError || request.isHttpError)
                {
                    callback(onFailureVariationName);
                }
                else // Step 2 : Else use and save the variation returned by the API.
                {
                    string response = request.downloadHandler.text;

                    string variationName;
                    VariationsValue variationenum;
                    try
                    {
                        JObject jsonResponse = JObject.Parse(response);
                        variationName = jsonResponse["key"]?.ToObject<string>();
                        variationenum = VariationUtils.GetVariationValueForString(variationName);
                    }
                    catch (Exception e) when (e is JsonReaderException || e is ArgumentException)
                    {
                        // An answer it cannot read is handled like a failure.
                        Debug.LogWarning("[AbTestManager] Server response reading fail: " + e.Message);
                        callback(onFailureVariationName);
                        yield break;
                    }

                    _abTestStorage.SaveAbTestData(parameters.abtest_key, variationName);

                    callback(variationenum);
                }
            }
        }

        public class RequestParameters
        {
            // Global information
            public string installation_id;
            public string app_id;
            public string app_version;

            // Personalized information
            public string device_type;
            public string abtest_key;

            public RequestParameters(string installID, string appID, string appVersion, string deviceType, string abTestKey)
            {
                installation_id = installID;
                app_id = appID;
                app_version = appVersion;
                device_type = deviceType;
                abtest_key = abTestKey;
            }
        }
    }

    /// <summary>
    /// Generator of request Parameters
    /// </summary>
    public class RequestParametersGenerator
    {
        private readonly string _abTestKey;

        /// <summary>
        /// Constructor. Use to generate Parameters for AbTest
        /// </summary>
        /// <param name="abTestKey">AbTest key of AbTest requested. Precondition Not NULL</param>
        public RequestParametersGenerator(string abTestKey)
        {
            Precondition.CheckNotNull(abTestKey);

            _abTestKey = abTestKey;
        }

        /// <summary>
        /// Generate request parameters for get variation from AB test and AB test key
        /// </summary>
        /// <returns>Parameters for a request from AB test. Never NULL</returns>
        public AbTestManager.RequestParameters GenerateParameters()
        {
            string installId = GameEventSender.Instance().InstallationId;
            string deviceType = GetDeviceType();

            AbTestManager.RequestParameters request = new AbTestManager.RequestParameters(
                installId,
                Application.identifier,
                Application.version,
                deviceType,
                _abTestKey
            );

            return request;
        }

        private static string GetDeviceType()
        {
#if UNITY_IOS
            return "ios";
#else
            return "android";
#endif
        }
    }
}
