// Stand-in for the MoPub Unity SDK (MoPubBase, MoPubAndroid, MoPubManager): the SDK initialises, keeps the GDPR
// consent, loads and shows rewarded videos, interstitials and banners a frame or so later; nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class MoPubBase
{
    /// <summary>
    /// Only the bottom-centre position exists here; the MoPub SDK's enum also has top, centre and
    /// corner positions.
    /// </summary>
    public enum AdPosition
    {
        BottomCenter
    }

    public struct SdkConfiguration
    {
        public string AdUnitId;
    }

    public class Consent
    {
        public enum Status
        {
            Unknown,
            Denied,
            DoNotTrack,
            Consented
        }
    }
}

public class MoPubAndroid : MoPubBase
{
    private static readonly HashSet<string> _adUnits = new HashSet<string>();
    private static readonly HashSet<string> _readyAds = new HashSet<string>();
    private static Consent.Status? _consentStatus;

    public static bool IsSdkInitialized { get; private set; }

    // The consent the user gave, kept on the device like the SDK's own preferences.
    public static Consent.Status CurrentConsentStatus
    {
        get
        {
            if (_consentStatus == null)
            {
                var saved = File.Exists(ConsentFile) ? File.ReadAllText(ConsentFile) : null;
                _consentStatus = Enum.TryParse(saved, out Consent.Status status) ? status : Consent.Status.Unknown;
            }
            return _consentStatus.Value;
        }
    }

    // The user is taken to be in the GDPR region: the dialog is due until consent is granted or revoked.
    public static bool ShouldShowConsentDialog => IsSdkInitialized && CurrentConsentStatus == Consent.Status.Unknown;

    private static string ConsentFile => Path.Combine(Application.persistentDataPath, "mopub-consent.txt");

    public static void InitializeSdk(SdkConfiguration config)
    {
        SdkLater.Frames(1, () =>
        {
            IsSdkInitialized = true;
            MoPubManager.OnSdkInitializedEvent?.Invoke(config.AdUnitId);
        });
    }

    public static void LoadRewardedVideoPluginsForAdUnits(string[] adUnitIds) => _adUnits.UnionWith(adUnitIds);

    public static void LoadInterstitialPluginsForAdUnits(string[] adUnitIds) => _adUnits.UnionWith(adUnitIds);

    public static void LoadBannerPluginsForAdUnits(string[] adUnitIds) => _adUnits.UnionWith(adUnitIds);

    public static void RequestRewardedVideo(string adUnitId) =>
        Load(adUnitId, () => MoPubManager.OnRewardedVideoLoadedEvent, () => MoPubManager.OnRewardedVideoFailedEvent);

    public static void RequestInterstitialAd(string adUnitId) =>
        Load(adUnitId, () => MoPubManager.OnInterstitialLoadedEvent, () => MoPubManager.OnInterstitialFailedEvent);

    // Plays the video: shown, then the reward, then closed.
    public static void ShowRewardedVideo(string adUnitId)
    {
        if (!_readyAds.Remove(adUnitId))
        {
            SdkLater.Frames(1, () => MoPubManager.OnRewardedVideoFailedToPlayEvent?.Invoke(adUnitId, "No ad loaded"));
            return;
        }
        SdkLater.Frames(1, () => MoPubManager.OnRewardedVideoShownEvent?.Invoke(adUnitId));
        // The reward label and amount are fixed here; in the MoPub SDK they come from the reward
        // the ad unit is set up with.
        SdkLater.Frames(2, () => MoPubManager.OnRewardedVideoReceivedRewardEvent?.Invoke(adUnitId, "reward", 1f));
        SdkLater.Frames(3, () => MoPubManager.OnRewardedVideoClosedEvent?.Invoke(adUnitId));
    }

    public static void ShowInterstitialAd(string adUnitId)
    {
        if (!_readyAds.Remove(adUnitId))
        {
            return;
        }
        SdkLater.Frames(1, () => MoPubManager.OnInterstitialShownEvent?.Invoke(adUnitId));
        SdkLater.Frames(2, () => MoPubManager.OnInterstitialDismissedEvent?.Invoke(adUnitId));
    }

    public static void CreateBanner(string adUnitId, AdPosition position)
    {
        SdkLater.Frames(1, () =>
        {
            if (_adUnits.Contains(adUnitId))
            {
                MoPubManager.OnAdLoadedEvent?.Invoke(adUnitId, 50f); // a 320x50 banner
            }
            else
            {
                MoPubManager.OnAdFailedEvent?.Invoke(adUnitId, "Unknown ad unit");
            }
        });
    }

    /// <summary>
    /// Does nothing here; in the MoPub SDK it shows or hides the banner of the ad unit.
    /// </summary>
    public static void ShowBanner(string adUnitId, bool shouldShow)
    {
    }

    /// <summary>
    /// Does nothing here, and the ad unit stays in the set of known units; the MoPub SDK removes
    /// the banner view.
    /// </summary>
    public static void DestroyBanner(string adUnitId)
    {
    }

    private static void Load(string adUnitId, Func<Action<string>> loaded, Func<Action<string, string>> failed)
    {
        SdkLater.Frames(1, () =>
        {
            if (IsSdkInitialized && _adUnits.Contains(adUnitId))
            {
                _readyAds.Add(adUnitId);
                loaded()?.Invoke(adUnitId);
            }
            else
            {
                failed()?.Invoke(adUnitId, IsSdkInitialized ? "Unknown ad unit" : "SDK not initialized");
            }
        });
    }

    private static void SetConsent(Consent.Status status)
    {
        var old = CurrentConsentStatus;
        _consentStatus = status;
        File.WriteAllText(ConsentFile, status.ToString());
        if (old != status)
        {
            MoPubManager.OnConsentStatusChangedEvent?.Invoke(old, status, status == Consent.Status.Consented);
        }
    }

    // Forgets the SDK's state and the events' listeners (tests and engine reset).
    public static void ResetState()
    {
        _adUnits.Clear();
        _readyAds.Clear();
        _consentStatus = null;
        IsSdkInitialized = false;
        MoPubManager.ResetState();
    }

    public static class PartnerApi
    {
        public static void GrantConsent() => SetConsent(Consent.Status.Consented);

        public static void RevokeConsent() => SetConsent(Consent.Status.Denied);
    }
}

public class MoPubManager
{
    public static Action<string> OnSdkInitializedEvent;
    public static Action<MoPubBase.Consent.Status, MoPubBase.Consent.Status, bool> OnConsentStatusChangedEvent;

    public static Action<string, float> OnAdLoadedEvent;
    public static Action<string, string> OnAdFailedEvent;
    public static Action<string> OnAdClickedEvent;

    public static Action<string> OnInterstitialLoadedEvent;
    public static Action<string, string> OnInterstitialFailedEvent;
    public static Action<string> OnInterstitialExpiredEvent;
    public static Action<string> OnInterstitialShownEvent;
    public static Action<string> OnInterstitialClickedEvent;
    public static Action<string> OnInterstitialDismissedEvent;

    public static Action<string> OnRewardedVideoLoadedEvent;
    public static Action<string, string> OnRewardedVideoFailedEvent;
    public static Action<string> OnRewardedVideoExpiredEvent;
    public static Action<string> OnRewardedVideoShownEvent;
    public static Action<string, string> OnRewardedVideoFailedToPlayEvent;
    public static Action<string, string, float> OnRewardedVideoReceivedRewardEvent;
    public static Action<string> OnRewardedVideoClosedEvent;

    internal static void ResetState()
    {
        foreach (var field in typeof(MoPubManager).GetFields())
        {
            field.SetValue(null, null);
        }
    }
}
