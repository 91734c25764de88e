/*
 * Builds the drum scene's services once and keeps them in a static singleton that survives scene
 * loads. Awake keeps the first instance, and Init checks the inspector references, activates their
 * game objects, takes shared services from ApplicationGraph and then builds the managers in order.
 * Each manager needs those built before it. The static getters reach the services through Get,
 * which throws until Awake has stored an instance. Each frame, Update copies the audio player's
 * time into the time manager while it is playing; Start hands control to the launcher, and
 * OnDestroy releases the quit dialog and audio for the kept instance only.
 */
using System;
using DrumsScripts.AbTest;
using DrumsScripts.Ads;
using DrumsScripts.ApplicationPackage;
using DrumsScripts.AppleSearchAds;
using DrumsScripts.Audio;
using DrumsScripts.Blur;
using DrumsScripts.Config;
using DrumsScripts.Devices;
using DrumsScripts.Event;
using DrumsScripts.FeatureDiscovery;
using DrumsScripts.GlobalInput;
using DrumsScripts.InHouseAds;
using DrumsScripts.Notification;
using DrumsScripts.OnBoarding;
using DrumsScripts.OnBoardingInactivityPopup;
using DrumsScripts.Performance;
using DrumsScripts.Preview;
using DrumsScripts.QuitDialog;
using DrumsScripts.Rating;
using DrumsScripts.Reward;
using DrumsScripts.Score;
using DrumsScripts.Screen;
using DrumsScripts.Sample;
using DrumsScripts.Sheet;
using DrumsScripts.Store;
using DrumsScripts.SubscriptionAbTest;
using DrumsScripts.TimePackage;
using DrumsScripts.UnlockDialog;
using DrumsScripts.UnlockSamplePack;
using BRAROTIA.Ads;
using BRAROTIA.GameEvent;
using UnityEngine;
using UnityEngine.EventSystems;

namespace DrumsScripts.DrumsScene
{
	public class DrumsSceneGraph : MonoBehaviour
	{
		/// <summary>
		/// Set by the first Awake and never cleared here; every static getter reads it through Get.
		/// </summary>
		private static DrumsSceneGraph _instance;

		/// <summary>
		/// Init only checks this for null and activates its game object; nothing else in the class
		/// calls it.
		/// </summary>
		[SerializeField]
		private InAppEventSenderIOS _inAppEventSenderIos;

		[SerializeField]
		private DrumColorManagerImpl _drumColorManager;

		/// <summary>
		/// Init throws ArgumentException for a null value in each of these except
		/// InternalMoPubWrapper and InternalConsentDialog, which go straight to the ads module.
		/// </summary>
		public Camera InternalMainCamera;
		public EventSystem InternalEventSystem;
		public ScreenManagerBehaviour InternalScreenManagerBehaviour;
		public SamplePackRepositoryImpl InternalSamplePackRepository;
		public PreviewManagerImpl InternalPreviewManager;
		public ApplicationStatusHolderBehaviour InternalApplicationStatusHolder;
		public BRAROTIAMoPubWrapper InternalMoPubWrapper;
		public BRAROTIA.Audio.AudioEngineFactory InternalAudioEngineFactory;
		public BlurManagerBehaviour InternalBlurManagerBehaviour;
		public GlobalInputManagerImpl InternalGlobalInputManager;
		public BRAROTIAConsentDialog InternalConsentDialog;

		/// <summary>
		/// Built by Init, so they hold values only after Awake has run on the kept instance.
		/// </summary>
		private AudioManager _audioManager;
		private SampleManager _sampleManager;
		private PlayerManager _playerManager;
		private PerformanceManager _performanceManager;
		private RewardManager _rewardManager;
		private FeatureDiscoveryManager _featureDiscoveryManager;
		private InHouseAdsManager _inHouseAdsManager;
		private ExternalAdsWrapper _externalAdsWrapper;
		private ExternalAdsConsentWrapper _externalAdsConsentWrapper;
		private UnlockDialogManager _unlockDialogManager;
		private WeeklyFeaturedTrackManager _weeklyFeaturedTrackManager;
		private QuitDialogManager _quitDialogManager;
		private TimeManager _timeManager;
		private InAppManager _inAppManager;
		private DrumsSceneLauncher _drumsSceneLauncher;
		private RatingManager _ratingManager;
		private OnBoardingInactivityPopupManager _onBoardingInactivityPopupManager;
		private UnlockSamplePackManager _unlockSamplePackManager;

		/// <summary>
		/// Any caller that runs before this object's Awake gets a plain Exception, so the order in
		/// which scripts run matters for objects that use the getters in their own Awake.
		/// </summary>
		private static DrumsSceneGraph Get()
		{
			if (_instance == null)
			{
				throw new Exception(
					"DrumScene graph not instanciated. " +
					"The application graph behaviour must be attached to a game object of the very first scene of the app.");
			}
			return _instance;
		}

		/// <summary>
		/// Each getter returns its field as it stands. Getters backed by Internal* fields return
		/// the serialized behaviour typed as its interface.
		/// </summary>
		public static SampleManager GetSampleManager()
		{
			return Get()._sampleManager;
		}

		public static PlayerManager GetPlayerManager()
		{
			return Get()._playerManager;
		}

		public static Camera GetMainCamera()
		{
			return Get().InternalMainCamera;
		}

		public static PreviewManager GetPreviewManager()
		{
			return Get().InternalPreviewManager;
		}

		public static PerformanceManager GetPerformanceManager()
		{
			return Get()._performanceManager;
		}

		public static RewardManager GetRewardManager()
		{
			return Get()._rewardManager;
		}

		public static ScreenManager GetScreenManager()
		{
			return Get().InternalScreenManagerBehaviour;
		}

		public static FeatureDiscoveryManager GetFeatureDiscoveryManager()
		{
			return Get()._featureDiscoveryManager;
		}

		public static InHouseAdsManager GetInHouseAdsManager()
		{
			return Get()._inHouseAdsManager;
		}

		public static ApplicationStatusHolder GetApplicationStatusHolder()
		{
			return Get().InternalApplicationStatusHolder;
		}

		public static ExternalAdsWrapper GetExternalAdsWrapper()
		{
			return Get()._externalAdsWrapper;
		}
		
		public static ExternalAdsConsentWrapper GetExternalAdsConsentWrapper()
		{
			return Get()._externalAdsConsentWrapper;
		}

		public static BlurManager GetBlurManager()
		{
			return Get().InternalBlurManagerBehaviour;
		}

		public static UnlockDialogManager GetUnlockDialogManager()
		{
			return Get()._unlockDialogManager;
		}

		public static GlobalInputManager GetGlobalInputManager()
		{
			return Get().InternalGlobalInputManager;
		}

		public static WeeklyFeaturedTrackManager GetWeeklyFeaturedTrackManager()
		{
			return Get()._weeklyFeaturedTrackManager;
		}

		public static InAppManager GetInAppManager()
		{
			return Get()._inAppManager;
		}

		public static RatingManager GetRatingManager()
		{
			return Get()._ratingManager;
		}

		public static DrumColorManager GetDrumColorManager()
		{
			return Get()._drumColorManager;
		}

		public static DrumsSceneLauncher GetDrumsSceneLauncher()
		{
			return Get()._drumsSceneLauncher;
		}

		public static OnBoardingInactivityPopupManager GetOnBoardingInactivityPopupManager()
		{
			return Get()._onBoardingInactivityPopupManager;
		}

		public static UnlockSamplePackManager GetTemporaryUnlockSamplePackManager()
		{
			return Get()._unlockSamplePackManager;
		}

		/// <summary>
		/// A second copy of the graph, for example one created when the first scene loads again,
		/// destroys its game object and returns before Init. Services are therefore built only
		/// once.
		/// </summary>
		private void Awake()
		{
			if (_instance == null)
			{
				_instance = this;
			}
			else if (_instance != this)
			{
				Destroy(gameObject);
				return;
			}
			// Keeps the graph's game object alive across scene loads, so the managers and the
			// audio listener persist.
			DontDestroyOnLoad(this);

			Init();
		}

		/// <summary>
		/// Update needs _timeManager, so it relies on Init having run. While playing, the time
		/// manager receives the audio player's position and the frame delta together.
		/// </summary>
		private void Update()
		{
			if(_timeManager.IsPlaying())
			{
				_timeManager.SetTime(_audioManager.GetPlayerTimePosition(), Time.deltaTime);
			}
		}

		private void Init()
		{
			_timeManager = new TimeManagerImpl();

			gameObject.AddComponent<AudioListener>(); //The graph is the audio listener. Meanwhile we can use a simple unity component

			// Each required reference is checked in turn, and a null one throws. A reference that
			// passes has its game object activated, so Unity runs that object's own Awake before
			// the services below use it.
			if (InternalMainCamera == null)
			{
				throw new ArgumentException("A camera must be provided to the Drum Scene graph");
			}
			if (InternalEventSystem == null)
			{
				throw new ArgumentException("An event system must be provided to the Drum Scene graph");
			}
			if (_drumColorManager == null)
			{
				throw new ArgumentException("A drum color manager must be provided to the Drum Scene graph");
			}
			_drumColorManager.gameObject.SetActive(true);

			if (InternalScreenManagerBehaviour == null)
			{
				throw new ArgumentException("A ScreenManagerBehaviour must be provided to the Drum Scene graph");
			}
			InternalScreenManagerBehaviour.gameObject.SetActive(true);

			if (InternalSamplePackRepository == null)
			{
				throw new ArgumentException("A InternalSampleRepository must be provided to the Drum Scene graph");
			}
			InternalSamplePackRepository.gameObject.SetActive(true);

			if (InternalApplicationStatusHolder == null)
			{
				throw new ArgumentException("An application status status holder must be provided to the Drum Scene graph");
			}
			InternalApplicationStatusHolder.gameObject.SetActive(true);

			if (InternalBlurManagerBehaviour == null)
			{
				throw new ArgumentException("A InternalBlurManagerBehaviour must be provided to the Drum Scene graph");
			}
			InternalBlurManagerBehaviour.gameObject.SetActive(true);

			if (InternalGlobalInputManager == null)
			{
				throw new ArgumentException("A InternalGlobalInputManager must be provided to the Drum Scene graph");
			}
			InternalGlobalInputManager.gameObject.SetActive(true);

			// This is only checked here. Its game object is activated after the audio engine
			// factory's.
			if (_inAppEventSenderIos == null)
			{
				throw new ArgumentException("An InAppEventSenderIos must be provided to the Drum Scene graph.");
			}

			if (InternalAudioEngineFactory == null)
			{
				throw new ArgumentException("An InternalAudioEngineFactory must be provided to the Drum Scene graph.");
			}
			InternalAudioEngineFactory.gameObject.SetActive(true);

			_inAppEventSenderIos.gameObject.SetActive(true);
			// These are shared with ApplicationGraph and must already be available when this graph
			// initializes.
			ConfigStorage configStorage = ApplicationGraph.GetConfigStorage();
			DeviceManager deviceManager = ApplicationGraph.GetDeviceManager();
			ScoreManager scoreManager = ApplicationGraph.GetScoreManager();
			SheetManager sheetManager = ApplicationGraph.GetSheetManager();
			InAppManager inAppManager = ApplicationGraph.GetInAppManager();
			EventManager eventManager = ApplicationGraph.GetEventManager();

			// The wrapped in-app manager is passed to rating, sample-pack unlocking and the
			// launcher. The raw one goes to the sample module, performance manager,
			// unlock-dialog-free consumers such as in-house ads.
			_inAppManager = new InAppManagerWrapperWithLoader(inAppManager, InternalScreenManagerBehaviour);
			_weeklyFeaturedTrackManager = new WeeklyFeaturedTrackManagerWeb(this, configStorage, deviceManager, 3);

			// The audio module is built on this game object and supplies both the audio and player
			// managers. The performance manager and the ads module below need the player manager,
			// so this must come before them.
			var audioModule =  new AudioModule(gameObject, InternalAudioEngineFactory);
			_audioManager = audioModule.GetAudioManager();
			_playerManager = audioModule.GetPlayerManager();

			if (InternalPreviewManager == null)
			{
				throw new ArgumentException("A InternalPreviewManager must be provided to the Drum Scene graph");
			}
			InternalPreviewManager.gameObject.SetActive(true);

			RuntimeType runtimeType = deviceManager.GetRuntimeType();
			
			RatingStorageFile ratingStorageFile = new RatingStorageFile();
			string version = Application.version;
			
			// Throws for any runtime type other than Android, Ios or Editor, which stops Init at
			// this point.
			RatingManagerPersistent.Extension ratingManagerPlatform = CreateRatingExtension(runtimeType);
			_ratingManager = new RatingManagerPersistent(ratingStorageFile, ratingManagerPlatform, version, configStorage, _inAppManager, deviceManager, InternalScreenManagerBehaviour);

			SampleProvider sampleProvider = ApplicationGraph.GetSampleProvider();
			// The sample manager needs _audioManager, which the audio module has just built.
			_sampleManager = new SampleModule(_audioManager, InternalSamplePackRepository, sampleProvider, inAppManager)
				.ProvideSampleManager();

			// This is built after the time, player, rating and sample managers because it takes
			// all of them.
			_performanceManager = new PerformanceManagerImpl(
				_timeManager,
				_playerManager,
				scoreManager,
				eventManager,
				inAppManager,
				_ratingManager,
				_sampleManager);
			
			// A single module supplies both the ads wrapper and its consent wrapper. The reward
			// manager and the launcher both use them.
			var extranalAdsModule = 
				new ExtranalAdsModule(InternalMoPubWrapper, _playerManager, InternalConsentDialog); 
			_externalAdsWrapper = extranalAdsModule.ProvideExternalAdsWrapper();
			_externalAdsConsentWrapper = extranalAdsModule.ProvideExternalAdsConsentWrapper();

			_rewardManager = new RewardManagerImpl(_externalAdsWrapper);
			
			FeatureDiscoveryStorageFile featureDiscoveryStorageFile = new FeatureDiscoveryStorageFile();
			_featureDiscoveryManager = new FeatureDiscoveryManagerPersistent(featureDiscoveryStorageFile);
			
			InHouseAdsStorageFile inHouseAdsStorageFile = new InHouseAdsStorageFile();
			// The clock delegate reads Time.realtimeSinceStartup each time it is called, not once
			// at construction.
			_inHouseAdsManager = new InHouseAdsManagerPersistent(inHouseAdsStorageFile, InternalScreenManagerBehaviour, () => Time.realtimeSinceStartup, inAppManager, InternalApplicationStatusHolder);

			UnlockDialogStorageFile unlockDialogStorageFile = new UnlockDialogStorageFile();
			_unlockDialogManager = new UnlockDialogManagerPersistent(sheetManager, InternalScreenManagerBehaviour, unlockDialogStorageFile, eventManager);

			_quitDialogManager = new QuitDialogManagerImpl(InternalGlobalInputManager);
			_onBoardingInactivityPopupManager = new OnBoardingInactivityPopupManagerImpl(this, InternalScreenManagerBehaviour);
			_unlockSamplePackManager = new RamUnlockSamplePackManager(_inAppManager);

			// Sent once for each kept instance, because duplicates return from Awake before Init.
			eventManager.SendStartAppEvent();
			
			// Only on an iOS device, not in the editor.
			if (!deviceManager.IsEditor() && deviceManager.GetRuntimeType() == RuntimeType.Ios)
			{
				AppleSearchAdsHelper.GetAndSendAppleSearchAdsInformations(AppsFlyer.getAppsFlyerId(), GameEventSender.Instance().InstallationId);
			}
			
			// The launcher is built last because it takes many of the fields set above. Unity
			// calls Start after Awake, so Start finds it ready.
			_drumsSceneLauncher = CreateDrumsSceneLauncher();
		}

		/// <summary>
		/// Unity calls this both on pause and on resume, with pauseStatus true or false. The flag
		/// is not read here.
		/// </summary>
		private void OnApplicationPause(bool pauseStatus)
		{
			_performanceManager.Pause();
		}

		private void Start()
		{
			_drumsSceneLauncher.StartScene();
		}
		
		/// <summary>
		/// Destroyed duplicates also receive OnDestroy. This guard keeps them from releasing the
		/// kept instance's quit dialog and audio.
		/// </summary>
		private void OnDestroy ()
		{
			if (_instance != this)
			{
				return;
			}
			_quitDialogManager.destroy ();
			_audioManager.Destroy();
		}

		/// <summary>
		/// The remaining dependencies come from ApplicationGraph. The rest are fields that Init has
		/// already set, so this must run at the end of Init.
		/// </summary>
		private DrumsSceneLauncher CreateDrumsSceneLauncher()
		{
			LocalNotificationManager localNotificationManager = ApplicationGraph.GetLocalNotificationManager();
			AbTestManager abTestManager = ApplicationGraph.GetAbTestManager();
			AbTestStorage abTestStorage = ApplicationGraph.GetAbTestStorage();
			DeviceManager deviceManager = ApplicationGraph.GetDeviceManager();
			OnBoardingManager onBoardingManager = ApplicationGraph.GetOnBoardingManager();
			EventManager eventManager = ApplicationGraph.GetEventManager();
			SubscriptionAbTestManager subscriptionAbTestManager = ApplicationGraph.GetSubscriptionAbTestManager();
			ConfigStorage configStorage = ApplicationGraph.GetConfigStorage();
			LocalNotificationAppFocusTrigger localNotificationAppFocusTrigger = ApplicationGraph.GetLocalNotificationAppFocusTrigger();
			ApplicationConfigManager applicationConfigManager = ApplicationGraph.GetApplicationConfigManager();

			return new DrumsSceneLauncherImpl(
				abTestManager,
				abTestStorage,
				applicationConfigManager,
				InternalScreenManagerBehaviour,
				_externalAdsWrapper,
				_weeklyFeaturedTrackManager,
				InternalMainCamera,
				_inAppManager,
				deviceManager,
				onBoardingManager,
				eventManager,
				_inHouseAdsManager,
				subscriptionAbTestManager,
				_ratingManager,
				configStorage,
				InternalApplicationStatusHolder,
				localNotificationManager,
				localNotificationAppFocusTrigger,
				_externalAdsConsentWrapper);
		}

		/// <summary>
		/// Maps the runtime type to a platform rating extension. Any other value throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		private static RatingManagerPersistent.Extension CreateRatingExtension(RuntimeType runtimeType)
		{
			switch (runtimeType)
			{
				case RuntimeType.Android:
					return new RatingManagerPersistent.ExtensionAndroid();
				case RuntimeType.Ios:
					return new RatingManagerPersistent.ExtensionIos();
				case RuntimeType.Editor:
					return new RatingManagerPersistent.ExtensionEditor();
				default:
					throw new ArgumentOutOfRangeException(nameof(runtimeType), runtimeType, null);
			}
		}
	}
}
