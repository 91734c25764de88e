/*
 * Decides whether an in-house ad screen may be shown and, if so, asks the screen manager to show
 * it while counting and storing how many have been shown. Each request passes three gates in
 * order: no subscription, then deployment and initialized in-app purchases for the internal store
 * placement only, then a minimum interval since the last show that application start bypasses. The
 * count is read from storage once at construction and written back after every show.
 */
using System;
using DrumsScripts.ApplicationPackage;
using DrumsScripts.Common;
using DrumsScripts.Screen;
using DrumsScripts.Store;

namespace DrumsScripts.InHouseAds
{
    public class InHouseAdsManagerPersistent : InHouseAdsManager
    {
        /// <summary>
        /// Compared with differences of the injected time function's values, so it is in that
        /// function's units.
        /// </summary>
        public const float MinimumTimeBetweenTwoInHouseAds = 30f;

        private readonly InHouseAdsStorage _storage;
        private readonly ScreenManager _screenManager;
        private readonly Func<float> _getCurrentTimeFunction;
        private readonly InAppManager _inappManager;
        private readonly ApplicationStatusHolder _applicationStatusHolder;
        
        /// <summary>
        /// Set to the current time at construction, so the first ad not requested at application
        /// start waits a full interval; e.g. built at 100, a call at 125 gives delta 25 and is
        /// refused, and one at 130 is shown and sets this to 130.
        /// </summary>
        private float _lastShowTime;
        private int _numberOfAdsShown;

        public InHouseAdsManagerPersistent(
            InHouseAdsStorage inHouseStorage,
            ScreenManager screenManager,
            Func<float> getCurrentTimeFunction,
            InAppManager inappManager,
            ApplicationStatusHolder applicationStatusHolder)
        {
            Precondition.CheckNotNull(inHouseStorage);
            Precondition.CheckNotNull(screenManager);
            Precondition.CheckNotNull(getCurrentTimeFunction);
            Precondition.CheckNotNull(inappManager);
            Precondition.CheckNotNull(applicationStatusHolder);

            _storage = inHouseStorage;
            _screenManager = screenManager;
            _getCurrentTimeFunction = getCurrentTimeFunction;
            _inappManager = inappManager;
            _applicationStatusHolder = applicationStatusHolder;
            _lastShowTime = _getCurrentTimeFunction.Invoke();
            _numberOfAdsShown = _storage.ReadNumberOfAdsShown();
        }

        public bool ShowInHouseAdsIfAppropriate(InHouseDisplayFrom inHouseDisplayFrom = InHouseDisplayFrom.Other,
            ScreenTransitionOrientation transitionOrientation = ScreenTransitionOrientation.Left,
            InHouseAdsPlacement inHouseAdsPlacement = InHouseAdsPlacement.ExternalInterstitialAd)
        {
            if (_inappManager.IsSubscribe())
            {
                return false;
            }
            
            if (inHouseAdsPlacement == InHouseAdsPlacement.InternalStoreAd) 
            {
                // The internal store placement also needs the deployed status and initialized
                // in-app purchases; other placements skip this check.
                if (!_applicationStatusHolder.IsDeployed()
                    ||
                    _inappManager.GetStatus() != InAppManagerStatus.Initialized)
                {
                    return false;
                }
            }

            var currentTime = _getCurrentTimeFunction.Invoke();
            var delta = currentTime - _lastShowTime;
            var shouldDisplayInHouseAds = inHouseDisplayFrom == InHouseDisplayFrom.StartApplication
                                          ||
                                          delta >= MinimumTimeBetweenTwoInHouseAds;
            if (shouldDisplayInHouseAds)
            {
                // The count is written to storage on each show so the total persists, and the time
                // is updated only when an ad is actually shown.
                _screenManager.ShowInHouseAds(inHouseAdsPlacement,transitionOrientation);
                _numberOfAdsShown++;
                _storage.WriteNumberOfAdsShown(_numberOfAdsShown);
                _lastShowTime = currentTime;
                return true;
            }

            return false;
        }
    }
}
