using System;
using System.Collections;
using System.Collections.Generic;

using Assets.BRAROTIA.Core.Utils;

using JetBrains.Annotations;

using BRAROTIA.GameEvent.Settings;

using UnityEngine;

namespace BRAROTIA.GameEvent
{
    public class GameEventSender : MonoBehaviour, IGameEventSender
    {
        private const int MaximumNumberOfEventsPersisted = 50;
        private const float SendJobDebounceTime = 1.5f;
        private static readonly WaitForSeconds WaitDebounceTime = new WaitForSeconds(SendJobDebounceTime);

        private static GameEventSender _instance;

        public GameEventSettings InternalGameEventSettings;

        private InstallationIdProvider _installationIdProvider;
        private GameEventStorage _eventStorage;
        private List<Event> _persistedEvents;
        private List<Event> _pendingEvents;
        private Coroutine _sendJobCoroutine;
        private readonly DateTime _epochDateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private readonly List<EventInterceptor> _interceptors = new List<EventInterceptor>();

        public static GameEventSender Instance()
        {
            if (_instance == null)
            {
                throw new ArgumentException("No GameEventSender has been attached to a scene.");
            }

            return _instance;
        }
        
        /**
         * InstallationId is an ID unique for the player for the installation of the game
         * => it changes if the player uninstall and reinstall the game.
         **/
        public string InstallationId => _installationIdProvider.GetInstallationId();

        #region MONOBEHAVIOUR

        private void Awake()
        {
            if (_instance == null)
            {
                _instance = this;
                Initialize();
            }
            else
            {
                Destroy(this);
                return;
            }
            // A sender should never be destroyed at all
            DontDestroyOnLoad(this);
        }

        #endregion

        #region GAME EVENT SENDER: PUBLIC BEHAVIOUR

        [Obsolete("This method is deprecated now, you should use public void SendEvent(string, string)")]
        public void SendEvent(EventType eventType, string eventValue = "")
        {
            InternalSendEvent(new Event.Builder(eventType.StringValue(), eventValue));
        }

        /**
         * Method used to send an event.
         * the eventType (ex : "button_pressed") and value are written in snake case (all lowcase and underscore separator).
         * Value representation is free, if event contains multiple information, a common format is JSON.
         * It's the event builder responsibility to check constraints on event and value.
         **/
        public void SendEvent(string eventType, string eventValue = "")
        {
            InternalSendEvent(new Event.Builder(eventType, eventValue));
        }

        public void SendEvent(Event.Builder eventBuilder)
        {
            InternalSendEvent(eventBuilder);
        }

        public void AddInterceptor(EventInterceptor interceptor)
        {
            if (_interceptors.Contains(interceptor))
            {
                return;
            }
            
            _interceptors.Add(interceptor);
        }

        #endregion

        #region GAME EVENT SENDER: PRIVATE BEHAVIOUR

        private void InternalSendEvent(Event.Builder builder)
        {
            EnrichEventBuilder(builder);

            foreach (var interceptor in _interceptors)
            {
                interceptor.Intercept(builder);
            }

            var @event = builder.Build();

            if (!IsNetworkReachable())
            {
                PersistEvent(@event);
                return;
            }
            
            _pendingEvents.Add(@event);
            ScheduleSendJob();
        }

        private void Initialize()
        {
            if (InternalGameEventSettings == null)
            {
                throw new ArgumentException("A GameEventSettings must be provide");
            }
            
            _installationIdProvider = new InstallationIdProvider();
            _eventStorage = new GameEventStorage();
            _persistedEvents = _eventStorage.GetSavedEvents();
            _pendingEvents = new List<Event>();

            InitAppsFlyer();

            SendAdvertisingIdentifier();
        }

        private void ScheduleSendJob()
        {
            if (_sendJobCoroutine != null)
            {
                StopCoroutine(_sendJobCoroutine);
            }

            // Debounce job to send batches of event
            _sendJobCoroutine = StartCoroutine(SendJob());
        }

        private IEnumerator SendJob()
        {
            yield return WaitDebounceTime;

            if (!IsNetworkReachable())
            {
                _sendJobCoroutine = null;
                yield break;
            }

            var events = new List<Event>();

            if (_pendingEvents.Count > 0)
            {
                events.AddRange(_pendingEvents);
                _pendingEvents.Clear();
            }

            if (_persistedEvents.Count > 0)
            {
                events.AddRange(_persistedEvents);
                _persistedEvents.Clear();
            }

            if (events.Count > 0)
            {
                string payload = Event.ToJson(events);

                var isDebug = IsEditor() || IsDevelopmentBuild();
                if (isDebug)
                {
                    Debug.Log("[GameEventSender] send batch of: " + events.Count + " events.");
                }

                StartCoroutine(Query.POST(InternalGameEventSettings.EndPoint, payload, result =>
                {
                    if (result.IsSuccess)
                    {
                        _eventStorage.SaveEvents(_persistedEvents);
                    }
                    else
                    {
                        events.ForEach(PersistEvent);
                    }
                }));
                _sendJobCoroutine = null;
            }
        }
        
        private void SendAdvertisingIdentifier()
        {
            AdvertisingIdUtils.GetAsyncAdvertisingId(identifier =>
            {
                SendEvent(EventType.AdvertisingId, identifier);
            });
        }

        private void EnrichEventBuilder(Event.Builder builder)
        {
            bool appsFlyerInit = IsAppsFlyerInitialized();
            if (!appsFlyerInit)
            {
                throw new Exception("AppsFlyer seem to be not initialized, game event required an AppsFlyer id to send event");
            }

            string vendorId = GetVendorId();
            var appsFlyerId = AppsFlyer.getAppsFlyerId();
            var isOnline = IsNetworkReachable();
            long localTsMillis = (long) DateTime.UtcNow.Subtract(_epochDateTime).TotalMilliseconds;

            builder.Put("installation_id", InstallationId);
            builder.Put("local_ts_millis", localTsMillis);
            builder.Put("online", isOnline);
            builder.Put("vendor_id", vendorId);
            builder.Put("apps_flyer_id", appsFlyerId ?? string.Empty);
        }

        private void PersistEvent(Event @event)
        {
            if (_persistedEvents.Count >= MaximumNumberOfEventsPersisted)
            {
                _persistedEvents.RemoveAt(0);
            }

            _persistedEvents.Add(@event);
            _eventStorage.SaveEvents(_persistedEvents);
        }

        private static bool IsNetworkReachable() => Application.internetReachability != NetworkReachability.NotReachable;
        
        private static bool IsDevelopmentBuild() => false;
        
        private static bool IsEditor() => false;

        private void InitAppsFlyer()
        {
            AppsFlyer.setIsDebug(false);

            InitAppsFlyerForAndroid();
        }

        // ReSharper disable once Unity.IncorrectMethodSignature
        [UsedImplicitly]
        private void InitAppsFlyerForAndroid()
        {
            AppsFlyerVariables appsFlyerVariables = InternalGameEventSettings.AppsFlyerConfig;
            if (appsFlyerVariables.AppsFlyerDevKeyForAndroid == null)
            {
                throw new Exception("AppsFlyer Dev Key For Android is missing, check value into AppsFlyerSettings (ScripatableObject)");
            }

            AppsFlyer.setAppsFlyerKey(appsFlyerVariables.AppsFlyerDevKeyForAndroid);
            AppsFlyer.setCustomerUserID(InstallationId);
            AppsFlyer.setAppID(Application.identifier);
            AppsFlyer.init(appsFlyerVariables.AppsFlyerDevKeyForAndroid, "AppsFlyerTrackerCallbacks");
        }

        private bool IsAppsFlyerInitialized()
        {
            if (!IsDevelopmentBuild())
            {
                return true;
            }
            
            if (AppsFlyer.getAppsFlyerId() == null || AppsFlyer.getAppsFlyerId() == string.Empty)
            {
                return false;
            }

            return true;
        }

        private string GetVendorId()
        {
            #if UNITY_ANDROID
            return "android-vendor-id";
            #else
            return AppsFlyer.getAppsFlyerId();
            #endif
        }

        #endregion
    }
}
