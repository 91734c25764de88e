/*
 * Drives the free-style drum screen: the view forwards touches, navigation clicks and screen
 * visibility changes here, and this presenter plays samples, updates visuals and switches screens
 * through the injected managers. When the sample manager reports a new free-style pack, the
 * screen's background, drum sprites and layer order are rebuilt to match it. OnStart must run
 * before pack changes can reach the view, and OnDestroy undoes its subscription. Whether the
 * current pack counts as having a pedal controls both the layer layout and whether the kick drum
 * animates the pedal.
 */
using System.Collections.Generic;
using DrumsScripts.Audio;
using DrumsScripts.Common;
using DrumsScripts.Drums;
using DrumsScripts.Sample;
using DrumsScripts.Screen;
using DrumsScripts.Store;

namespace DrumsScripts.FreeStyle
{
    public class FreeStylePresenter
    {
        private readonly SampleManager _sampleManager;
        private readonly InAppManager _inAppManager;
        private readonly ScreenManager _screenManager;
        private readonly FreeStyleView _view;
        private readonly PlayerManager _playerManager;

        public FreeStylePresenter(FreeStyleView freeStyleView, SampleManager sampleManager, InAppManager inAppManager, ScreenManager screenManager, PlayerManager playerManager)
        {
            Precondition.CheckNotNull(freeStyleView);
            Precondition.CheckNotNull(sampleManager);
            Precondition.CheckNotNull(inAppManager);
            Precondition.CheckNotNull(screenManager);
            Precondition.CheckNotNull(playerManager);
            _view = freeStyleView;
            _sampleManager = sampleManager;
            _inAppManager = inAppManager;
            _screenManager = screenManager;
            _playerManager = playerManager;
        }

        /// <summary>
        /// Subscribes first and then syncs once right away, so the view shows the current pack even
        /// if no change event ever fires.
        /// </summary>
        public void OnStart()
        {
            _sampleManager.FreeStyleSamplePackChangedEvent += FreeStyleSampleManagerOnFreeStyleSamplePackChangedEvent;
            SynchronizeDrumsSpriteWithCurrentSamplePack();
        }

        public void OnDestroy()
        {
            // Must pair with OnStart; without it the sample manager would keep calling into this
            // presenter after the screen is destroyed.
            _sampleManager.FreeStyleSamplePackChangedEvent -= FreeStyleSampleManagerOnFreeStyleSamplePackChangedEvent;
        }

        public void OnScreenShow()
        {
            _view.NotifyPlayerScreenShow();
        }

        public void OnScreenHide()
        {
            _view.NotifyPlayerScreenHide();
        }

        /// <summary>
        /// Hides the drums screen with no transition as soon as this screen starts showing;
        /// OnScreenInAnimationIsOver repeats the same call once showing has finished.
        /// </summary>
        public void OnScreenShowed()
        {
            _screenManager.HideDrumsScreen(ScreenTransitionOrientation.None);
        }

        /// <summary>
        /// Each navigation button pauses the free-style music before changing screen, so playback
        /// does not carry on behind the next screen.
        /// </summary>
        public void OnGoCatalogueButtonClicked()
        {
            StopFreeStylePlayer();
            _screenManager.ShowCatalogueScreen(ScreenTransitionOrientation.Bottom);
        }

        public void OnGoStoreButtonClicked()
        {
            StopFreeStylePlayer();
            _screenManager.ShowStoreScreen(StoreOpeningOrigin.FreeStyleNavBar, ScreenTransitionOrientation.Bottom);
        }

        public void OnGoDrumsListButtonClicked()
        {
            StopFreeStylePlayer();
            _screenManager.ShowDrumSelectionScreen(ScreenTransitionOrientation.Bottom);
        }

        /// <summary>
        /// Every drum plays its sample from the free-style pack; only the kick also drives the
        /// pedal animation, and only when the pack has a pedal.
        /// </summary>
        public void OnDrumPointerDown(DrumId drumId)
        {
            switch (drumId)
            {
                case DrumId.Kick:
                    _sampleManager.Play(drumId, SampleManagerPlayOption.FreeStylePack);

                    // if current pack doesn't have a pedal, do not provide visual touch indication
                    bool currentHasPedal = HasPedal();
                    if (currentHasPedal)
                    {
                        _view.SetPedalPressed();
                    }
                    break;
                default:
                    _sampleManager.Play(drumId, SampleManagerPlayOption.FreeStylePack);
                    break;
            }
        }

        /// <summary>
        /// Only the kick reacts on release, to undo the pedal press set in OnDrumPointerDown; other
        /// drums need no release handling.
        /// </summary>
        public void OnDrumPointerUp(DrumId drumId)
        {
            switch (drumId)
            {
                case DrumId.Kick:
                    // provide visual touch release indication only when current pack has a pedal
                    bool currentHasPedal = HasPedal();
                    if (currentHasPedal)
                    {
                        _view.SetPedalUnpressed();
                    }
                    break;
            }
        }

        public void OnScreenInAnimationIsOver() {
            _screenManager.HideDrumsScreen(ScreenTransitionOrientation.None);
        }

        private void SynchronizeUiWithVipStatus()
        {
            bool vip = _inAppManager.IsSubscribe();
            _view.DisplayVipButton(!vip); //hide vip button if subscriber
        }

        private void FreeStyleSampleManagerOnFreeStyleSamplePackChangedEvent()
        {
            SynchronizeDrumsSpriteWithCurrentSamplePack();
        }

        /// <summary>
        /// Background first, then layer order, then one sprite per drum the view reports. Because
        /// the drum ids come from the view itself, each SetDrumSprite call finds a matching drum
        /// and does not throw.
        /// </summary>
        private void SynchronizeDrumsSpriteWithCurrentSamplePack()
        {
            // set bg image
            var sprite = _sampleManager.GetFreeStyleBgSprite();
            _view.SetBgSprite(sprite);

            // switch siblings
            bool hasPedal = HasPedal();
            _view.SwitchSiblingOrder(hasPedal);

            // set drums images
            List<DrumId> supportedDrumIds = _view.GetSupportedDrumIds();
            foreach (DrumId drumId in supportedDrumIds)
            {
                var drumSprite = _sampleManager.GetFreeStyleDrumSprite(drumId);
                _view.SetDrumSprite(drumId, drumSprite);
            }
        }

        /// <summary>
        /// Every pack except the percussion pack counts as having a pedal. This is read from the
        /// current pack on each call, so it follows pack changes without any cached state.
        /// </summary>
        private bool HasPedal()
        {
            SamplePack currentSamplePack = _sampleManager.GetFreeStyleSamplePack();
            SamplePackId currentSamplePackId = currentSamplePack.GetSamplePackId();
            return currentSamplePackId != SamplePackId.SamplePackIdPercu;
        }

        /// <summary>
        /// Uses PauseMusic, so the player is paused rather than reset.
        /// </summary>
        private void StopFreeStylePlayer()
        {
            _playerManager.PauseMusic();
        }
    }
}
