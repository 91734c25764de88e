using System;
using DrumsScripts.ApplicationPackage;
using DrumsScripts.Common;
using DrumsScripts.Devices;
using DrumsScripts.Event;
using DrumsScripts.i18n;
using DrumsScripts.OnBoarding;
using JetBrains.Annotations;

namespace DrumsScripts.Notification
{
    /// <summary>
    /// Entry point creation module for all Notification tools
    /// </summary>
    public class NotificationModule
    {
        /// <summary>
        /// Manager for local notifications
        /// </summary>
        [CanBeNull]
        private LocalNotificationManager _localNotificationManager;
        
        /// <summary>
        /// Scheduler for local notifications
        /// </summary>
        [CanBeNull]
        private LocalNotificationScheduler _localNotificationScheduler;
        
        /// <summary>
        /// Manager for [analytics] events
        /// </summary>
        private readonly EventManager _eventManager;
        
        /// <summary>
        /// Storage for application focus lost
        /// </summary>
        [CanBeNull]
        private NotificationAppFocusLostStorage _notificationAppFocusLostStorage;

        /// <summary>
        /// Capability to be built and receive Event Manager for various
        /// usages
        /// </summary>
        /// <param name="eventManager">
        /// Manager for events (e.g: analytics)
        /// </param>
        public NotificationModule(EventManager eventManager)
        {
            Precondition.CheckNotNull(eventManager);
            _eventManager = eventManager;
        }

        /// <summary>
        /// Retrieve the Local Notification Manager instance, creating it on first use.
        /// </summary>
        /// <returns>
        /// A valid Local Notification Endpoint
        /// </returns>
        public LocalNotificationManager GetLocalNotificationManager()
        {
            if (_localNotificationManager == null)
            {
                _localNotificationManager = CreateLocalNotificationManager();
            }

            return _localNotificationManager;
        }

        /// <summary>
        /// Retrieve the Local Notification Scheduler instance, creating it on first use.
        /// </summary>
        /// <returns>
        /// A valid Local Notification Scheduler.
        /// </returns>
        public LocalNotificationScheduler GetLocalNotificationScheduler()
        {
            if (_localNotificationScheduler == null)
            {
                var localNotificationManager = GetLocalNotificationManager();
                var notificationAppFocusLostStorage = GetNotificationAppFocusLostStorage();
                _localNotificationScheduler = CreateLocalNotificationScheduler(
                    localNotificationManager,
                    notificationAppFocusLostStorage
                );
            }

            return _localNotificationScheduler;
        }

        /// <summary>
        /// Create and deploy a new LocalNotification Manager instance following the current plaform.
        /// </summary>
        /// <returns>
        /// A valid LocalNotificationManager instance, or null on iOS
        /// </returns>
        /// <exception cref="PlatformNotSupportedException">
        /// If the current device is not supported.
        /// </exception>
        private LocalNotificationManager CreateLocalNotificationManager()
        {
            DeviceManager deviceManager = ApplicationGraph.GetDeviceManager();
            LocalNotificationManager localNotificationManager = null;
            
            if (deviceManager.IsEditor())
            {
                localNotificationManager = new LocalNotificationManagerEditor();
            }
            else if (deviceManager.GetRuntimeType() == RuntimeType.Ios)
            {
                return null;
            }
            else if (deviceManager.GetRuntimeType() == RuntimeType.Android)
            {
                localNotificationManager = CreateLocalNotificationManagerAndroid();
            }
            else
            {
                throw new PlatformNotSupportedException();
            }

            return localNotificationManager;
        }

        /// <summary>
        /// Create and deploy a new LocalNotification Scheduler. There should be only
        /// one LocalNotification Scheduler per application.
        /// </summary>
        /// <param name="localNotificationManager">
        /// Manager to schedule notifications with.
        /// </param>
        /// <param name="notificationAppFocusLostStorage">
        /// Storage where to retrieve if the application lost [AppFocus]. 
        /// </param>
        /// <returns>
        /// A valid LocalNotificationScheduler instance
        /// </returns>
        private static LocalNotificationScheduler CreateLocalNotificationScheduler(
            LocalNotificationManager localNotificationManager,
            NotificationAppFocusLostStorage notificationAppFocusLostStorage)
        {
            LocalizationManager localizationManager = ApplicationGraph.GetLocalizationManager();
            OnBoardingManager onBoardingManager = ApplicationGraph.GetOnBoardingManager();
            
            return new LocalNotificationSchedulerImpl(
                localNotificationManager, 
                localizationManager,
                onBoardingManager,
                notificationAppFocusLostStorage
            );
        }

        /// <summary>
        /// Retrieve the notification app focus lost storage.
        /// </summary>
        /// <returns>
        /// The existing storage, or creates a new one.
        /// </returns>
        private NotificationAppFocusLostStorage GetNotificationAppFocusLostStorage()
        {
            if (_notificationAppFocusLostStorage == null)
            {
                _notificationAppFocusLostStorage = CreateNotificationAppFocusLostStorage();
            }

            return _notificationAppFocusLostStorage;
        }

        /// <summary>
        /// Create a new app focus lost storage.
        /// </summary>
        /// <returns>
        /// The app focus lost storage that has been created.
        /// </returns>
        private NotificationAppFocusLostStorage CreateNotificationAppFocusLostStorage()
        {
            return new NotificationAppFocusLostStorageImpl();
        }

        /// <summary>
        /// Instantiate and deploy the local notification manager for Android.
        /// </summary>
        /// <returns>
        /// A valid instance of a Local Notification Manager for Android.
        /// </returns>
        private LocalNotificationManager CreateLocalNotificationManagerAndroid()
        {
            return LocalNotificationManagerAndroid.Create(_eventManager);
        }
    }
}
