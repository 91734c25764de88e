/*
 * Builds and holds the app-wide services as a single, scene-persistent MonoBehaviour that callers
 * reach through static getters. Awake keeps the first instance, destroys any later duplicate and
 * then runs one initialization enumerator that checks and activates the serialized scene
 * behaviours and constructs the other services in dependency order. In the first build scene the
 * steps run as a coroutine spread over frames. In any other scene they all run inside Awake. Until
 * the final step sets the initialized flag, getters for services not yet built return null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DrumsScripts.AbTest;
using DrumsScripts.AdditionalContent;
using DrumsScripts.ApplicationFocus;
using DrumsScripts.Async;
using DrumsScripts.Config;
using DrumsScripts.Devices;
using DrumsScripts.Event;
using DrumsScripts.i18n;
using DrumsScripts.NewSheets;
using DrumsScripts.Notification;
using DrumsScripts.OnBoarding;
using DrumsScripts.Quality;
using DrumsScripts.Sample;
using DrumsScripts.Score;
using DrumsScripts.Sheet;
using DrumsScripts.Store;
using DrumsScripts.SubscriptionAbTest;
using Facebook.Unity;
using GameAnalyticsSDK;
using JetBrains.Annotations;
using UnityEngine;
using BRAROTIA.GameEvent;
using UnityEngine.SceneManagement;

namespace DrumsScripts.ApplicationPackage
{
    public class ApplicationGraph : MonoBehaviour
    {
        /// <summary>
        /// The first graph to run Awake is stored here, and every static getter reads it through
        /// Get.
        /// </summary>
        private static ApplicationGraph _instance;
        
        /// <summary>
        /// Scene references set in the inspector. Each one is null-checked and has its GameObject
        /// activated at its own step of the initialization enumerator.
        /// </summary>
        [SerializeField] private ApplicationConfigBehaviour _applicationConfigBehaviour;
        [SerializeField] private SheetRepositoryImpl _sheetRepository;
        [SerializeField] private GameEventSender _gameEventSender;
        [SerializeField] private AsyncJobExecutorBehaviour _internalAsyncJobExecutorBehaviour;
        [SerializeField] private AdditionalContentSynchronizerImpl _additionalContentSynchronizer;
        [SerializeField] private ApplicationFocusManagerBehaviour _applicationFocusManagerBehaviour;

        /// <summary>
        /// Set to true only by the last step of the enumerator, after the event interceptor has
        /// been registered.
        /// </summary>
        private bool _initialized;
        /// <summary>
        /// Flipped by the synchronizer's completion callback. The sheet steps wait on it before the
        /// sheet repository receives the additional content.
        /// </summary>
        private bool _additionalContentSynchronized;

        /// <summary>
        /// Services constructed by the enumerator. Each stays null until its step has run, so
        /// during a coroutine start a caller should check Initialized() before relying on them.
        /// </summary>
        [CanBeNull] private DeviceManager _deviceManager;
        [CanBeNull] private SampleProvider _sampleProvider;
        [CanBeNull] private OnBoardingManager _onBoardingManager;
        [CanBeNull] private AbTestManager _abTestManager;
        [CanBeNull] private AbTestStorage _abTestStorage;
        [CanBeNull] private ConfigStorage _configStorage;
        [CanBeNull] private QualityManager _qualityManager;
        [CanBeNull] private ScoreManager _scoreManager;
        [CanBeNull] private SheetManager _sheetManager;
        [CanBeNull] private InAppManager _inAppManager;
        [CanBeNull] private EventManager _eventManager;
        [CanBeNull] private SeenSheetStorage _seenSheetStorage;
        [CanBeNull] private SeenSheetManager _seenSheetManager;
        [CanBeNull] private LocalizationManager _localizationManager;
        [CanBeNull] private NotificationModule _notificationModule;
        [CanBeNull] private LocalNotificationAppFocusTrigger _localNotificationAppFocusTrigger;
        [CanBeNull] private SubscriptionAbTestManager _subscriptionAbTestManager;

        /// <summary>
        /// Throws instead of returning null, so a scene missing the graph fails at the first access
        /// and not later with a null reference.
        /// </summary>
        private static ApplicationGraph Get()
        {
            if (_instance == null)
            {
                throw new Exception(
                    "Application graph not instantiated. The application graph behaviour must be attached to a game object of the very first scene of the app.");
            }

            return _instance;
        }

        public static bool Initialized()
        {
            return Get()._initialized;
        }

        public static ScoreManager GetScoreManager()
        {
            return Get()._scoreManager;
        }

        public static OnBoardingManager GetOnBoardingManager()
        {
            return Get()._onBoardingManager;
        }

        public static SampleProvider GetSampleProvider()
        {
            return Get()._sampleProvider;
        }

        public static DeviceManager GetDeviceManager()
        {
            return Get()._deviceManager;
        }

        public static QualityManager GetQualityManager()
        {
            return Get()._qualityManager;
        }

        public static SheetManager GetSheetManager()
        {
            return Get()._sheetManager;
        }

        public static InAppManager GetInAppManager()
        {
            return Get()._inAppManager;
        }

        public static EventManager GetEventManager()
        {
            return Get()._eventManager;
        }

        public static ConfigStorage GetConfigStorage()
        {
            return Get()._configStorage;
        }

        public static SeenSheetManager GetSeenSheetManager()
        {
            return Get()._seenSheetManager;
        }

        public static LocalizationManager GetLocalizationManager()
        {
            return Get()._localizationManager;
        }

        public static AbTestManager GetAbTestManager()
        {
            return Get()._abTestManager;
        }

        public static AbTestStorage GetAbTestStorage()
        {
            return Get()._abTestStorage;
        }

        /// <summary>
        /// Unlike the other getters, this one dereferences _notificationModule, so it needs
        /// initialization to have reached the notification step.
        /// </summary>
        public static LocalNotificationManager GetLocalNotificationManager()
        {
            return Get()._notificationModule.GetLocalNotificationManager();
        }

        public static LocalNotificationAppFocusTrigger GetLocalNotificationAppFocusTrigger()
        {
            return Get()._localNotificationAppFocusTrigger;
        }

        public static SubscriptionAbTestManager GetSubscriptionAbTestManager()
        {
            return Get()._subscriptionAbTestManager;
        }

        /// <summary>
        /// These three getters return serialized behaviours through their interfaces. The reference
        /// exists as soon as the instance does, but its GameObject is only activated by the
        /// matching initialization step.
        /// </summary>
        public static AsyncJobExecutor GetAsyncJobExecutor()
        {
            return Get()._internalAsyncJobExecutorBehaviour;
        }

        public static ApplicationConfigManager GetApplicationConfigManager()
        {
            return Get()._applicationConfigBehaviour;
        }

        public static ApplicationFocusManager GetApplicationFocusManager()
        {
            return Get()._applicationFocusManagerBehaviour;
        }

        /// <summary>
        /// A second graph destroys its own GameObject and returns before Init, so the services are
        /// built only once, by the first instance.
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

            // Keeps the graph alive across scene loads so that the same service instances persist
            // between scenes.
            DontDestroyOnLoad(this);

            Init();
        }

        private void Init()
        {
            var enumerator = CreateInitializationEnumerator();

            // Build index 0 is treated as the splash scene, where steps run one per frame so the
            // scene can keep rendering. From any other scene the whole graph is built before Awake
            // returns, so scripts in that scene find the services ready.
            var isSplashScene = SceneManager.GetActiveScene().buildIndex == 0;
            if (isSplashScene)
            {
                AsynchronousExecution(enumerator, this);
            }
            else
            {
                SynchronousExecution(enumerator);
            }
        }

        /// <summary>
        /// The trigger exists only if initialization reached its step, so a duplicate, or a graph
        /// destroyed earlier, has nothing to unsubscribe.
        /// </summary>
        private void OnDestroy()
        {
            if (_localNotificationAppFocusTrigger != null)
            {
                _localNotificationAppFocusTrigger.UnsubscribeToAppFocus();
            }
        }

        /// <summary>
        /// Each yield return null marks the end of a step, which is one frame in coroutine mode.
        /// The order carries dependencies: the device manager feeds the quality module, the event
        /// manager feeds the content provider and InAppManager, the score manager feeds the unlock
        /// strategy, and the storages used by the interceptor are built before it.
        /// </summary>
        private IEnumerator CreateInitializationEnumerator()
        {
            if (_applicationConfigBehaviour == null)
            {
                throw new ArgumentException("An ApplicationConfigBehaviour must be provided to the Drum Scene graph");
            }

            // Failing any of the null checks throws from inside the enumerator. That stops
            // initialization at that point and leaves _initialized false.
            _applicationConfigBehaviour.gameObject.SetActive(true);

            _deviceManager = new DeviceModule(_applicationConfigBehaviour).ProvideDeviceManager();
            _sampleProvider = new SampleProviderImpl();

            yield return null;

            _subscriptionAbTestManager = new SubscriptionAbTestModule().ProvideSubscriptionAbTestManager();

            yield return null;

            _configStorage = new ConfigStoragePersistent();
            
            yield return null;
            
            _abTestStorage = new AbTestStoragePersistent();
            _abTestManager = new AbTestManager(this, _abTestStorage, 3);

            yield return null;

            if (_gameEventSender == null)
            {
                throw new ArgumentException("A game event sender must be provided to the application graph");
            }

            _gameEventSender.gameObject.SetActive(true);

            yield return null;

            if (_sheetRepository == null)
            {
                throw new ArgumentException("A SheetRepository must be provided to the application graph");
            }

            _sheetRepository.gameObject.SetActive(true);
            yield return null;

            if (_internalAsyncJobExecutorBehaviour == null)
            {
                throw new ArgumentException("An async job executor must be provided to the ApplicationGraph.");
            }

            _internalAsyncJobExecutorBehaviour.gameObject.SetActive(true);

            yield return null;

            var eventSender = new EventSender(_gameEventSender);

            yield return null;

            _eventManager = new EventManagerImpl(eventSender);

            yield return null;

            if (_additionalContentSynchronizer == null)
            {
                throw new ArgumentException("An additional content synchronizer must be provided to the ApplicationGraph.");
            }

            _additionalContentSynchronizer.gameObject.SetActive(true);
            
            yield return null;

            _localizationManager = new LocalizationManagerImpl();

            yield return null;

            var additionalContentModule = new AdditionalContentModule();

            yield return null;

            var additionalContentProvider =
                additionalContentModule.ProvideAdditionalContentProvider(_internalAsyncJobExecutorBehaviour,
                    _eventManager);
            
            yield return null;
            
            // Synchronization is only started here. Its completion callback sets the flag that the
            // WaitUntil step further down waits for.
            _additionalContentSynchronizer.Synchronize(additionalContentProvider, () =>
            {
                _additionalContentSynchronized = true;
            });

            yield return null;

            var onBoardingStorage = new OnBoardingStorageImpl();

            yield return null;

            _onBoardingManager = new OnBoardingManagerImpl(onBoardingStorage);

            yield return null;

            // The runtime type comes from the device manager built in the first step and picks the
            // quality manager the module provides.
            var devicePlatform = _deviceManager.GetRuntimeType();

            yield return null;

            _qualityManager = new QualityModule(devicePlatform).ProvideQualityManager();

            yield return null;

            var scoreRepository = new ScoreRepositoryFileImpl();

            yield return null;

            _scoreManager = new ScoreManagerImpl(scoreRepository);

            yield return null;

            // If the Facebook SDK is already initialized, the app is activated at once. Otherwise
            // activation is deferred to the callback passed to FB.Init.
            if (FB.IsInitialized)
            {
                FB.ActivateApp();
            }
            else
            {
                FB.Init(() => { FB.ActivateApp(); });
            }

            yield return null;

            GameAnalytics.Initialize();

            yield return null;

            _inAppManager = new InAppManagerImpl(this, _eventManager, _deviceManager, _configStorage);

            yield return null;

            yield return null;

            var sheetDifficultyUnlockStrategy = new SheetDifficultyUnlockStrategyImpl(_scoreManager);

            // In coroutine mode execution resumes only once synchronization has completed. After
            // that, the repository gets the additional content before SheetManager is built on top
            // of it.
            yield return new WaitUntil(() => _additionalContentSynchronized);
            
            yield return null;
            
            _sheetRepository.AddAdditionalContent(additionalContentProvider);
            
            _sheetManager = new SheetManagerImpl(_sheetRepository, _inAppManager, sheetDifficultyUnlockStrategy);

            yield return null;

            _seenSheetStorage = new SeenSheetLocalStorage();

            yield return null;

            _seenSheetManager = new SeenSheetLocalManager(_seenSheetStorage, _sheetManager, additionalContentProvider);

            yield return null;

            if (_applicationFocusManagerBehaviour == null)
            {
                throw new ArgumentException(
                    "An application focus manager must be provided to the ApplicationGraph.");
            }

            _applicationFocusManagerBehaviour.gameObject.SetActive(true);

            yield return null;

            _notificationModule = new NotificationModule(_eventManager);

            yield return null;

            // The trigger needs the focus manager activated in the step above and both
            // notification services from the module.
            _localNotificationAppFocusTrigger = new LocalNotificationAppFocusTriggerImpl(
                _applicationFocusManagerBehaviour,
                _notificationModule.GetLocalNotificationManager(),
                _notificationModule.GetLocalNotificationScheduler());

            yield return null;

            // The interceptor is registered last, reading the A/B test storage, the subscription
            // A/B test manager and the config storage built earlier.
            var eventInterceptorApp = new EventInterceptorApp(_abTestStorage, _subscriptionAbTestManager, _configStorage);
            _gameEventSender.AddInterceptor(eventInterceptorApp);

            yield return null;

            _initialized = true;
        }

        /// <summary>
        /// Yielded values are discarded and MoveNext is called again at once, so every step runs
        /// back to back within this call. An exception thrown by a step propagates out of Awake.
        /// </summary>
        private static void SynchronousExecution(IEnumerator enumerator)
        {
            while (enumerator.MoveNext())
            {
                // Continue to execute all tasks synchronously
            }
        }

        /// <summary>
        /// The coroutine is hosted on the graph itself, so it stops if the graph's GameObject is
        /// destroyed or deactivated.
        /// </summary>
        private static void AsynchronousExecution(IEnumerator enumerator, MonoBehaviour monoBehaviour)
        {
            monoBehaviour.StartCoroutine(enumerator);
        }

        /// <summary>
        /// Adapts GameEventSender to the sender interface expected by EventManagerImpl by
        /// forwarding each event unchanged. The value defaults to an empty string.
        /// </summary>
        private class EventSender : EventManagerImpl.Sender
        {
            private readonly GameEventSender _gameEventSender;

            public EventSender(GameEventSender gameEventSender)
            {
                _gameEventSender = gameEventSender;
            }

            public void SendEvent(string eventType, string value = "")
            {
                _gameEventSender.SendEvent(eventType, value);
            }
        }
    }
}
