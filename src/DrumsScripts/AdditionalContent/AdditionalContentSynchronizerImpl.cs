using System;
using System.Collections;
using System.Text;
using DrumsScripts.ApplicationPackage;
using DrumsScripts.Common;
using DrumsScripts.Patch;
using JetBrains.Annotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Networking;
using Object = UnityEngine.Object;

namespace DrumsScripts.AdditionalContent
{
    public class AdditionalContentSynchronizerImpl : MonoBehaviour, AdditionalContentSynchronizer
    {
        private const string PatchDataConfigContentName = "patch-data-config.json";
        private const string AssetBundleContentName = "asset-bundle-{0}-{1}";
        private const int WaitConfigTimeoutSeconds = 4;
        private const float WaitAssetBundleTimeoutSeconds = 5f;
        
        private AdditionalContentSynchronizerController _controller;
        private AdditionalContentSynchronizerStorageImpl _storage;

        private void Awake()
        {
            _storage = new AdditionalContentSynchronizerStorageImpl();
        }

        public void Synchronize(AdditionalContentProvider additionalContentProvider, Action continuation)
        {
            if (_controller == null)
            {
                _controller = new AdditionalContentSynchronizerController(_storage,
                                                                          additionalContentProvider,
                                                                          () => DateTime.UtcNow,
                                                                          () => Application.version);
            }
            
            bool skipRawConfig = !_controller.ShouldUpdateRawConfig();
            StartCoroutine(SynchronizeCoroutine(skipRawConfig, continuation));
        }

        private IEnumerator SynchronizeCoroutine(bool skipRawConfig, Action continuation)
        {
            string currentConfigVersion = _controller.GetCurrentConfigVersion();

            bool rawConfigSuccess = false;
            if (!skipRawConfig)
            {
                UnityWebRequest rawConfigWebRequest = GenerateRawConfigWebRequest();
                rawConfigWebRequest.SendWebRequest();

                WaitForSeconds waitConfigInstruction = new WaitForSeconds(0.25f);
                float waitConfigTime = 0;
                while (!rawConfigWebRequest.isDone && waitConfigTime < WaitConfigTimeoutSeconds)
                {
                    yield return waitConfigInstruction;
                    waitConfigTime += 0.25f;
                }

                RawConfig rawConfig = ExtractRawConfig(rawConfigWebRequest);
                rawConfigSuccess = rawConfig != null;
                bool configChanged = false;
                if (rawConfigSuccess)
                {
                    string oldAppVersion = _controller.GetLastSyncAppVersion();
                    string currentAppVersion = Application.version;
                    bool versionChanged = currentAppVersion != oldAppVersion;
    
                    configChanged = (currentConfigVersion != rawConfig.GetConfigVersion()); 
                    configChanged |= versionChanged;
                    if (configChanged)
                    {
                        _controller.SetCurrentRawConfig(rawConfig);
                        currentConfigVersion = rawConfig.GetConfigVersion();
                    }
                }
            }
            WWW additionalAssetBundleWww = GenerateAdditionalAssetBundleWww(currentConfigVersion);

            WaitForSeconds waitAssetBundleInstruction = new WaitForSeconds(0.25f);
            float waitAssetBundleTime = 0;
            while (!additionalAssetBundleWww.isDone && waitAssetBundleTime < WaitAssetBundleTimeoutSeconds)
            {
                yield return waitAssetBundleInstruction;
                waitAssetBundleTime += 0.25f;
            }

            PatchDataList patchDataList = ExtractPatchDataList(additionalAssetBundleWww);
            additionalAssetBundleWww.Dispose();
            bool patchDataListSuccess = patchDataList != null;
            bool additionalPatchDataSuccess = false;
            if (patchDataListSuccess)
            {
                bool waitContentProvider = true;
                _controller.SetAdditionalPatchData(patchDataList, success =>
                {
                    waitContentProvider = false;
                    additionalPatchDataSuccess = success;
                });
                
                WaitForSeconds waitForSeconds = new WaitForSeconds(0.25f);
                while (waitContentProvider)
                {
                    yield return waitForSeconds;
                }
            }
            
            bool fullSyncSuccessful = rawConfigSuccess && patchDataListSuccess && additionalPatchDataSuccess;
            if (fullSyncSuccessful )
            {
                _controller.MarkSuccessfulSync();
            }
            
            continuation();
        }

        public class AdditionalContentSynchronizerController
        {
            public const int MinNumberOfHoursBetweenTwoSync = 24; // (1 day) 

            private readonly AdditionalContentSynchronizerStorage _storage;
            private readonly AdditionalContentProvider _additionalContentProvider;
            private readonly Func<DateTime> _getUtcNow;
            private readonly Func<string> _getAppVersion;
            
            public AdditionalContentSynchronizerController(AdditionalContentSynchronizerStorage storage,
                                                           AdditionalContentProvider additionalContentProvider,
                                                           Func<DateTime> getUtcNow,
                                                           Func<string> getAppVersion)
            {
                Precondition.CheckNotNull(storage);
                Precondition.CheckNotNull(additionalContentProvider);
                Precondition.CheckNotNull(getUtcNow);
                Precondition.CheckNotNull(getAppVersion);

                _storage = storage;
                _additionalContentProvider = additionalContentProvider;
                _getUtcNow = getUtcNow;
                _getAppVersion = getAppVersion;
            }
            
            public string GetCurrentConfigVersion()
            {
                return _storage.ReadCurrentConfigVersion();
            }

            public string GetLastSyncAppVersion()
            {
                return _storage.ReadLastSuccessfulSyncAppVersion();
            }

            public void SetCurrentRawConfig(RawConfig newRawConfig)
            {
                _storage.WriteCurrentConfigVersion(newRawConfig.GetConfigVersion());
                _additionalContentProvider.SetSheetIdsOrder(newRawConfig.GetSheetIdOrder());
                _additionalContentProvider.SetNewSheetIds(newRawConfig.GetNewSheetIds());
            }
            
            public void SetAdditionalPatchData(PatchDataList patchDataList, Action<bool> callback)
            {
                _additionalContentProvider.SetAdditionalPatchData(patchDataList, callback);
            }

            public bool ShouldUpdateRawConfig()
            {
                string lastSuccessfulSyncAppVersion = _storage.ReadLastSuccessfulSyncAppVersion();
                string currentAppVersion = _getAppVersion.Invoke();
                if (!lastSuccessfulSyncAppVersion.Equals(currentAppVersion))
                {
                    return true;
                }

                DateTime lastUpdateConfigDate = _storage.ReadLastSuccessfulSyncUtcTime();
                DateTime nowDate = _getUtcNow.Invoke();
                double timeSpanBetweenTwoDate = (nowDate - lastUpdateConfigDate).TotalHours;

                timeSpanBetweenTwoDate = Math.Max(0, timeSpanBetweenTwoDate); 
                return timeSpanBetweenTwoDate > MinNumberOfHoursBetweenTwoSync;
            }

            public void MarkSuccessfulSync()
            {
                DateTime nowDate = _getUtcNow.Invoke();
                _storage.WriteLastSuccessfulSyncUtcTime(nowDate);
                string appVersion = _getAppVersion.Invoke();
                _storage.WriteLastSuccessfulSyncAppVersion(appVersion);
            }
        }
        
        private static UnityWebRequest GenerateRawConfigWebRequest()
        {
            string contentVersionConfig = Application.version;

            string configUrl = AdditionalContentEndPoint.GenerateUrl(
                AdditionalContentEndPoint.ContentGroup.Config,
                contentVersionConfig,
                PatchDataConfigContentName
            );

            return UnityWebRequest.Get(configUrl);
        }
        
        [CanBeNull]
        private static RawConfig ExtractRawConfig(UnityWebRequest rawConfigWebRequest)
        {
            if (!rawConfigWebRequest.isDone)
            {
                LogError("Config file downloading is not done. Probably timedout");
                rawConfigWebRequest.Dispose();
                return null;
            }

            if (rawConfigWebRequest.isNetworkError || rawConfigWebRequest.isHttpError)
            {
                LogError($"Config file downloading has failed. Url: {rawConfigWebRequest.url}. Error: {rawConfigWebRequest.error}");
                rawConfigWebRequest.Dispose();
                return null;
            }
            
            string rawConfigJsonContent = rawConfigWebRequest.downloadHandler.text;
            rawConfigWebRequest.Dispose();
            if (!IsValidJson(rawConfigJsonContent))
            {
                LogError($"Config file downloading has failed: not a JSON. Config: {rawConfigJsonContent}");
                return null;
            }
            
            return RawConfig.MapDataToRawConfig(rawConfigJsonContent);
        } 
        
        private static WWW GenerateAdditionalAssetBundleWww(string configVersion)
        {
            string contentVersionAssetBundle = Application.version;
            string additionalAssetBundleUrl = AdditionalContentEndPoint.GenerateUrl(
                AdditionalContentEndPoint.ContentGroup.AssetBundle,
                contentVersionAssetBundle,
                GetAssetBundleContentName());

            UTF8Encoding ue = new UTF8Encoding();
            System.Security.Cryptography.SHA256 sha256 = new System.Security.Cryptography.SHA256Managed();
            string hash = BitConverter.ToString(sha256.ComputeHash(ue.GetBytes(configVersion))).Replace("-", "");

            Hash128 hash128 = Hash128.Parse(hash);
            CachedAssetBundle asset = new CachedAssetBundle("additional-asset-bundle", hash128);

            return WWW.LoadFromCacheOrDownload(additionalAssetBundleUrl, asset);
        }
        
        [CanBeNull]
        private static PatchDataList ExtractPatchDataList(WWW additionalAssetBundleWww)
        {
            if (!additionalAssetBundleWww.isDone)
            {
                LogError("Asset bundle file is not done. Probably timedout.");
                return null;
            }
            
            if (!string.IsNullOrEmpty(additionalAssetBundleWww.error))
            {
                LogError($"Asset bundle file downloading has failed. Url: {additionalAssetBundleWww.url}. Error: {additionalAssetBundleWww.error}");
                return null;
            }

            if (additionalAssetBundleWww.assetBundle == null)
            {
                LogError("Asset bundle file downloading has failed: no asset bundle found.");
                return null;
            }
                
            PatchDataList patchDataList = additionalAssetBundleWww.assetBundle.LoadAsset<PatchDataList>("patch-data-list");
            additionalAssetBundleWww.assetBundle.Unload(false);
            return patchDataList;
        }
        
        private static string GetAssetBundleContentName()
        {
            string platformName = GetPlatformName();
            string appVersion = Application.version;
            return string.Format(AssetBundleContentName, platformName, appVersion);
        }
        
        private static void LogError(string message)
        {
            Debug.LogError(message);
            ApplicationGraph.GetEventManager().SendAdditionalContentSynchronizationError(message);
        }

        private static string GetPlatformName()
        {
#if UNITY_IOS
            return "ios";
#else
            return "android";
#endif
        }
        
        private static bool IsValidJson(string strInput)
        {
            strInput = strInput.Trim();
            if ((!strInput.StartsWith("{") || !strInput.EndsWith("}")) &&
                (!strInput.StartsWith("[") || !strInput.EndsWith("]")))
            {
                return false;
            }

            try
            {
                JToken.Parse(strInput);
                return true;
            }
            catch (JsonReaderException)
            {
                //Exception in parsing json
                return false;
            }
            catch (Exception ex) //some other exception
            {
                Console.WriteLine(ex.ToString());
                return false;
            }
        }
    }
}
