/*
 * Runs the drum scene's startup as a chain of callbacks. StartScene shows the black and loader
 * screens and waits for the application status step. On Android it may then request an onboarding
 * A/B variation before StartApplication runs. StartApplication either skips onboarding and opens
 * the catalogue, or gets a subscription A/B result, requests the weekly featured track, registers
 * notifications and creates the onboarding prefab. OnOnboardingOver later leads to the catalogue.
 * For non-subscribers, leaving the launcher starts a chain of ads initialization, consent dialog
 * and reward-video preload.
 */
using System;
using DrumsScripts.AbTest;
using DrumsScripts.Ads;
using DrumsScripts.ApplicationPackage;
using DrumsScripts.Common;
using DrumsScripts.Config;
using DrumsScripts.Devices;
using DrumsScripts.Event;
using DrumsScripts.InHouseAds;
using DrumsScripts.Notification;
using DrumsScripts.OnBoarding;
using DrumsScripts.Rating;
using DrumsScripts.Reward;
using DrumsScripts.Screen;
using DrumsScripts.Store;
using DrumsScripts.SubscriptionAbTest;
using BRAROTIA.Ads;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DrumsScripts.DrumsScene
{
	public class DrumsSceneLauncherImpl : DrumsSceneLauncher
	{
		private readonly AbTestManager _abTestManager;

		private readonly AbTestStorage _abTestStorage;

		private readonly ApplicationConfigManager _applicationConfigManager;

		private readonly ScreenManager _screenManager;

		private readonly ExternalAdsWrapper _externalAdsWrapper;

		private readonly WeeklyFeaturedTrackManager _weeklyFeaturedTrackManager;

		private readonly Camera _worldCamera;
		
		private readonly InAppManager _inAppManager;

		private readonly DeviceManager _deviceManager;

		private readonly OnBoardingManager _onBoardingManager;

		private readonly EventManager _eventManager;

		private readonly InHouseAdsManager _inHouseAdsManager;

		private readonly SubscriptionAbTestManager _subscriptionAbTestManager;

		private readonly RatingManager _ratingManager;

		private readonly ConfigStorage _configStorage;

		private readonly ApplicationStatusHolder _applicationStatusHolder;
		
		private readonly LocalNotificationManager _localNotificationManager;
		
		private readonly LocalNotificationAppFocusTrigger _localNotificationAppFocusTrigger;

		private readonly ExternalAdsConsentWrapper _externalAdsConsentWrapper;

		/// <summary>
		/// Every dependency is checked with Precondition.CheckNotNull before any field is stored.
		/// The fields are readonly from then on.
		/// </summary>
		public DrumsSceneLauncherImpl(
			AbTestManager abTestManager,
			AbTestStorage abTestStorage,
			ApplicationConfigManager applicationConfigManager,
			ScreenManager screenManager,
			ExternalAdsWrapper externalAdsWrapper,
			WeeklyFeaturedTrackManager weeklyFeaturedTrackManager,
			Camera worldCamera,
			InAppManager inAppManager,
			DeviceManager deviceManager,
			OnBoardingManager onBoardingManager,
			EventManager eventManager,
			InHouseAdsManager inHouseAdsManager,
			SubscriptionAbTestManager subscriptionAbTestManager,
			RatingManager ratingManager,
			ConfigStorage configStorage,
			ApplicationStatusHolder applicationStatusHolder,
			LocalNotificationManager localNotificationManager,
			LocalNotificationAppFocusTrigger localNotificationAppFocusTrigger,
			ExternalAdsConsentWrapper externalAdsConsentWrapper)
		{
			Precondition.CheckNotNull(abTestManager);
			Precondition.CheckNotNull(abTestStorage);
			Precondition.CheckNotNull(applicationConfigManager);
			Precondition.CheckNotNull(screenManager);
			Precondition.CheckNotNull(externalAdsWrapper);
			Precondition.CheckNotNull(weeklyFeaturedTrackManager);
			Precondition.CheckNotNull(worldCamera);
			Precondition.CheckNotNull(inAppManager);
			Precondition.CheckNotNull(deviceManager);
			Precondition.CheckNotNull(onBoardingManager);
			Precondition.CheckNotNull(eventManager);
			Precondition.CheckNotNull(inHouseAdsManager);
			Precondition.CheckNotNull(subscriptionAbTestManager);
			Precondition.CheckNotNull(ratingManager);
			Precondition.CheckNotNull(configStorage);
			Precondition.CheckNotNull(applicationStatusHolder);
			Precondition.CheckNotNull(localNotificationManager);
			Precondition.CheckNotNull(localNotificationAppFocusTrigger);
			Precondition.CheckNotNull(externalAdsConsentWrapper);

			_abTestManager = abTestManager;
			_abTestStorage = abTestStorage;
			_applicationConfigManager = applicationConfigManager;
			_screenManager = screenManager;
			_externalAdsWrapper = externalAdsWrapper;
			_weeklyFeaturedTrackManager = weeklyFeaturedTrackManager;
			_worldCamera = worldCamera;
			_inAppManager = inAppManager;
			_deviceManager = deviceManager;
			_onBoardingManager = onBoardingManager;
			_eventManager = eventManager;
			_inHouseAdsManager = inHouseAdsManager;
			_subscriptionAbTestManager = subscriptionAbTestManager;
			_ratingManager = ratingManager;
			_configStorage = configStorage;
			_applicationStatusHolder = applicationStatusHolder;
			_localNotificationManager = localNotificationManager;
			_localNotificationAppFocusTrigger = localNotificationAppFocusTrigger;
			_externalAdsConsentWrapper = externalAdsConsentWrapper;
		}

		/// <summary>
		/// In this class both screens are hidden only on the path that skips onboarding.
		/// </summary>
		public void StartScene()
		{
			_screenManager.ShowBlackStartingScreen();
			_screenManager.ShowLoaderScreen(ScreenTransitionOrientation.None);
			GetAppStatus();
		}

		public void OnOnboardingOver()
		{
			ExitDrumsSceneLauncher(true);
		}

		/// <summary>
		/// GetAbTestValueIfNeeded is passed as a continuation, so the rest of startup runs when the
		/// status holder invokes it.
		/// </summary>
		private void GetAppStatus()
		{
			_applicationStatusHolder.RunStep(GetAbTestValueIfNeeded);
		}

		/// <summary>
		/// Android may wait for an A/B request, and iOS goes straight to StartApplication. Any
		/// other device target throws.
		/// </summary>
		private void GetAbTestValueIfNeeded()
		{
			switch (_deviceManager.GetDeviceTarget())
			{
				case DeviceTarget.Android:
					GetOnBoardingAbTestValue();
					break;
				case DeviceTarget.Ios:
					StartApplication();
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		private void GetOnBoardingAbTestValue()
		{
			// The request is skipped for subscribers or when a value is already stored under this
			// key. Otherwise the callback ignores the variation it receives and only continues.
			// The stored value is read later by InstantiateOnBoardingScreen.
			bool hasAbTestValue = _inAppManager.IsSubscribe() || _abTestStorage.GetAbTestValueForKey("carousel_0005") != null;
			if (hasAbTestValue)
			{
				StartApplication();
			}
			else
			{
				_abTestManager.RequestVariation(
					AbTestConst.OnBoardingAbTestKey, 
					VariationsValue.Control, 
					popupVariation =>
					{
						StartApplication();
					});
			}
		}

		private void StartApplication()
		{
			// Records the app opening for the rating manager as Unix time in seconds.
			_ratingManager.TrackOpenApp(TimeUtils.UnixTimeInSeconds());
			
			bool onBoardingSkipped = false;
			// Onboarding is skipped when the user has seen the 4th slide or completed onboarding,
			// unless config forces it. Example: a user who saw the 4th slide but did not complete
			// sends the completion event and is marked completed, so the next launch finds
			// completion directly.
			if (_onBoardingManager.HasSeenOnBoarding4thSlide() || _onBoardingManager.HasCompletedOnBoarding())
			{
				if (!_applicationConfigManager.IsOnBoardingForced())
				{
					if (_onBoardingManager.HasSeenOnBoarding4thSlide() && !_onBoardingManager.HasCompletedOnBoarding())
					{
						_eventManager.SendOnboardingCompletionWithOnly4thSlide();
						_onBoardingManager.MarkOnBoardingAsCompleted(true, true);
					}
				
					_screenManager.HideBlackStartScreen();
					_screenManager.HideLoaderScreen(ScreenTransitionOrientation.None);
					ExitDrumsSceneLauncher(false);

					_localNotificationAppFocusTrigger.SubscribeToAppFocus();
					onBoardingSkipped = true;
				}
			}

			// Onboarding needs a subscription A/B result unless the user already subscribes.
			// Without one, it waits for the request callback.
			if (!onBoardingSkipped)
			{
				bool hasSubscriptionAbValue = _inAppManager.IsSubscribe() || _subscriptionAbTestManager.GetResult() != null;
				if (hasSubscriptionAbValue)
				{
					LaunchOnBoarding();
				}
				else
				{
					_subscriptionAbTestManager.Request(() =>
					{
						LaunchOnBoarding();
					});
				}
			}

			// This runs on both paths, right after the synchronous steps, so the monitor can
			// appear before the onboarding callbacks finish.
			if (_applicationConfigManager.IsFpsCounterToDisplay())
			{
				_screenManager.ShowMonitoringScreen(ScreenTransitionOrientation.Bottom);
			}
		}

		private void LaunchOnBoarding()
		{
			_weeklyFeaturedTrackManager.RequestWeeklyFeaturedTrack(OnWeeklyFeaturedTrackReceived);
		}

		private void OnWeeklyFeaturedTrackReceived()
		{
			// When the user config value is false, the in-app manager is asked to check the config
			// validation.
			if (!_configStorage.GetUserConfig().Value)
			{
				_inAppManager.CheckIsConfigValidated();
			}

			_localNotificationManager.RegisterForNotifications();
			InstantiateOnBoardingScreen();
		}

		/// <summary>
		/// The resource path defaults to "IntroCarousel". Only Android with a stored value that is
		/// not Control uses the variation prefab. A null value or another runtime keeps the
		/// default.
		/// </summary>
		private void InstantiateOnBoardingScreen()
		{
			string onBoardingPath = "IntroCarousel";
			var deviceRuntimeType = _deviceManager.GetRuntimeType();
			if (deviceRuntimeType == RuntimeType.Android)
			{
				string abTestValue = _abTestStorage.GetAbTestValueForKey(AbTestConst.OnBoardingAbTestKey);
				if (abTestValue != null && VariationUtils.GetVariationValueForString(abTestValue) != VariationsValue.Control)
				{
					onBoardingPath = "IntroCarouselVariation";	
				}
			}

			// The prefab needs a Canvas in its children and an OnBoardingScreenBehavior on its
			// root.
			var onboardingGo = (GameObject)Object.Instantiate(Resources.Load(onBoardingPath));
			Canvas canvas = onboardingGo.GetComponentInChildren<Canvas>();
			canvas.worldCamera = _worldCamera;
			string sku = _subscriptionAbTestManager.GetSku();
			onboardingGo.GetComponent<OnBoardingScreenBehavior>().StartOnBoardingWithSlideInfos(sku);
		}

		/// <summary>
		/// The catalogue opens at once and does not wait for the ads chain. A ready SDK goes to
		/// consent or preload; otherwise the launcher waits for initialization. The in-house ad
		/// shows only when launched directly, not after onboarding.
		/// </summary>
		private void ExitDrumsSceneLauncher(bool fromOnBoarding)
		{
			if (!_inAppManager.IsSubscribe())
			{
				if (_externalAdsWrapper.IsSdkInitialized())
				{
					if (_externalAdsConsentWrapper.ShouldShowConsentDialog())
					{
						_externalAdsConsentWrapper.OnConsentDialogFinnished += OnConsentDialogFinnished;
						_externalAdsConsentWrapper.ShowConsentDialog();
					}
					else
					{
						PreloadAd();
					}
				}
				else
				{
					_externalAdsWrapper.RegisterToInitialization(OnAdsInit);
				}
			}
			
			GoToCatalogueScreen();

			if (!fromOnBoarding)
			{
				_inHouseAdsManager.ShowInHouseAdsIfAppropriate(
					InHouseDisplayFrom.StartApplication,
					ScreenTransitionOrientation.Bottom,
					InHouseAdsPlacement.InternalStoreAd);
			}
		}

		private void GoToCatalogueScreen()
		{
			_screenManager.ShowCatalogueScreen(ScreenTransitionOrientation.None);
		}

		private void OnConsentDialogFinnished()
		{
			// Removes itself first, so a later consent dialog does not trigger another preload
			// through this subscription.
			_externalAdsConsentWrapper.OnConsentDialogFinnished -= OnConsentDialogFinnished;
			PreloadAd();
		}

		private void OnAdsInit()
		{
			// Unregisters itself so that initialization runs this handler only once. It then
			// follows the same consent-or-preload branch as an already-initialized SDK.
			_externalAdsWrapper.UnregisterToInitialization(OnAdsInit);

			if (_externalAdsConsentWrapper.ShouldShowConsentDialog())
			{
				_externalAdsConsentWrapper.OnConsentDialogFinnished += OnConsentDialogFinnished;
				_externalAdsConsentWrapper.ShowConsentDialog();
			}
			else
			{
				PreloadAd();
			}
		}

		private void PreloadAd()
		{
			// Preloads a reward video for the shared placement. The load-state callback is empty.
			_externalAdsWrapper.LoadContent(BRAROTIA.Ads.PlacementType.RewardVideo, RewardConst.PlacementName, state =>
			{
			}, false);
		}
	}
}
