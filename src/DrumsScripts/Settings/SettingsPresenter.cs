/*
 * Drives the settings screen: it keeps the view's two quality buttons and two backgrounds in step
 * with the quality manager, and turns back presses and clicks into quality changes, analytics
 * events, blur work and a request to hide the screen. The view forwards its lifecycle here: OnShow
 * registers the back listener, blur and quality-change handler, OnHiden drops the blur and the
 * handler, and only OnDestroy removes the back listener. Button colours are synced from the
 * constructor and after each quality click, while backgrounds are synced only in OnShow and on
 * QualityChangedEvent.
 */
using System;
using DrumsScripts.Blur;
using DrumsScripts.Common;
using DrumsScripts.Event;
using DrumsScripts.GlobalInput;
using DrumsScripts.Quality;
using DrumsScripts.Screen;

namespace DrumsScripts.Settings
{
    public class SettingsPresenter : OnBackPressedListener
    {
        private readonly SettingsView _view;
        private readonly ScreenManager _screenManager;
        private readonly BlurManager _blurManager;
        private readonly QualityManager _qualityManager;
        private readonly EventManager _eventManager;
        private readonly GlobalInputManager _globalInputManager;
        /// <summary>
        /// Holds RegisterBlur's result from the latest OnShow; OnHighQualityClicked forces a blur
        /// while it is false and then sets it, so ForceBlur runs at most once per show.
        /// </summary>
        private bool _blurComputed;

        public SettingsPresenter(SettingsView view, ScreenManager screenManager, BlurManager blurManager, QualityManager qualityManager, EventManager eventManager, GlobalInputManager globalInputManager)
        {
            Precondition.CheckNotNull(view);
            Precondition.CheckNotNull(screenManager);
            Precondition.CheckNotNull(blurManager);
            Precondition.CheckNotNull(qualityManager);
            Precondition.CheckNotNull(eventManager);
            Precondition.CheckNotNull(globalInputManager);
            _view = view;
            _screenManager = screenManager;
            _blurManager = blurManager;
            _qualityManager = qualityManager;
            _eventManager = eventManager;
            _globalInputManager = globalInputManager;

            // Colours the buttons before the first show so they match the stored quality;
            // backgrounds wait for OnShow.
            SyncViewWithCurrentQuality();
        }

        /// <summary>
        /// Showing and Shown start a hide and return true, and Hiding returns true without calling
        /// Quit again, so a press during the hide transition does not request a second hide. Only
        /// Hidden returns false; the listener stays registered while hidden.
        /// </summary>
        public bool OnBackPressed()
        {
            ScreenBehaviour.Visibility visibility = _view.GetScreenVisibility();
            switch (visibility)
            {
                case ScreenBehaviour.Visibility.Showing:
                    Quit();
                    return true;
                case ScreenBehaviour.Visibility.Shown:
                    Quit();
                    return true;
                case ScreenBehaviour.Visibility.Hiding:
                    return true;
                case ScreenBehaviour.Visibility.Hidden:
                    return false;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// The back listener is removed only here.
        /// </summary>
        public void OnDestroy()
        {
            _globalInputManager.RemoveOnBackPressedListeners(this);
        }

        public void OnBackClicked()
        {
            Quit();
        }

        public void OnShow()
        {
            _globalInputManager.AddOnBackPressedListeners(this, GlobalInputManagerImpl.Priority.NavigationBack);
            _eventManager.SendSettingsScreenOpen();
            _blurComputed = _blurManager.RegisterBlur(_view);
            // Paired with the removal in OnHiden; two OnShow calls without OnHiden in between add
            // the handler twice, and it then runs twice per change.
            _qualityManager.QualityChangedEvent += QualityManagerOnQualityChangedEvent;
            // Sets the backgrounds now because the handler only reacts to later changes.
            SyncBackgroundVisibility();
        }

        /// <summary>
        /// The view calls this when hiding starts, not when it ends.
        /// </summary>
        public void OnHiden()
        {
            _blurManager.UnRegisterBlur(_view);
            _qualityManager.QualityChangedEvent -= QualityManagerOnQualityChangedEvent;
        }

        public void OnLowQualityClicked()
        {
            _qualityManager.SetQuality(Quality.Quality.Low);
            SyncViewWithCurrentQuality();
        }

        public void OnHighQualityClicked()
        {
            _qualityManager.SetQuality(Quality.Quality.High);

            // When no blur was produced at show time, switching to High forces one, and the flag
            // stops a repeat on later High clicks during the same show.
            if (!_blurComputed)
            {
                _blurManager.ForceBlur();
                _blurComputed = true;
            }

            SyncViewWithCurrentQuality();
        }

        public void OnShowInfosClicked()
        {
            _eventManager.SendSettingsFAQOpen();
            UnityEngine.Application.OpenURL("https://drumvendor.example/products/subscriptions");
        }

        /// <summary>
        /// Gives exactly one button the enabled colour; an unknown quality value throws.
        /// </summary>
        private void SyncViewWithCurrentQuality()
        {
            Quality.Quality quality = _qualityManager.GetQuality();
            switch (quality)
            {
                case Quality.Quality.Low:
                    _view.EnableLowQualityButton();
                    _view.DisableHighQualityButton();
                    break;
                case Quality.Quality.High:
                    _view.DisableLowQualityButton();
                    _view.EnableHighQualityButton();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void QualityManagerOnQualityChangedEvent()
        {
            SyncBackgroundVisibility();
        }

        /// <summary>
        /// Shows exactly one of the two backgrounds.
        /// </summary>
        private void SyncBackgroundVisibility()
        {
            Quality.Quality quality = _qualityManager.GetQuality();
            switch (quality)
            {
                case Quality.Quality.Low:
                    _view.SetHighQualityBackgroundVisibility(false);
                    _view.SetLowQualityBackgroundVisibility(true);
                    break;
                case Quality.Quality.High:
                    _view.SetHighQualityBackgroundVisibility(true);
                    _view.SetLowQualityBackgroundVisibility(false);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void Quit()
        {
            // Hides toward the bottom, the orientation the view's Show uses by default.
            _screenManager.HideSettingsScreen(ScreenTransitionOrientation.Bottom);
        }
    }
}
