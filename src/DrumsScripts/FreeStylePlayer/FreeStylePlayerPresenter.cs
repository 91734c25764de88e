/*
 * Drives the compact free-style music player. It loads a chosen sheet's accompaniment, mirrors the
 * playback position into a progress text and slider, and switches between a collapsed and an
 * expanded layout. Picking music goes out through the screen manager to the catalogue, which
 * answers through OnMusicSheetSelected. That call loads the track via LoadSheet and expands the
 * view. While the player is expanded, player events keep the play/pause icon in step, and
 * OnUpdate, called every frame by the view, polls the position. Destroy drops the event
 * subscriptions.
 */
using System;
using DrumsScripts.Audio;
using DrumsScripts.Common;
using DrumsScripts.FeatureDiscovery;
using DrumsScripts.Screen;
using DrumsScripts.Sheet;
using JetBrains.Annotations;
using Precondition = DrumsScripts.Common.Precondition;

namespace DrumsScripts.FreeStylePlayer
{
    public class FreeStylePlayerPresenter
    {
        /// <summary>
        /// Smallest change, in seconds, that counts as a new position. It applies both to
        /// refreshing the progress display and to deciding whether a slider move should seek.
        /// </summary>
        private const float ToleranceProgressSecond = 0.5f; //500ms

        private readonly FreeStylePlayerView _view;
        private readonly ScreenManager _screenManager;
        private readonly PlayerManager _playerManager;
        private readonly SheetManager _sheetManager;
        private readonly Event.EventManager _eventManager;

        private readonly FeatureDiscoveryManager _featureDiscoveryManager;

        /// <summary>
        /// Currently loaded sheet. It stays null until the first selection, which keeps OnUpdate
        /// and RestorePlayer idle.
        /// </summary>
        [CanBeNull] private Sheet.Sheet _sheet;

        /// <summary>
        /// Last position in seconds pushed to the view; RestorePlayer reloads the track from here.
        /// </summary>
        private float _playerTimePosition;

        /// <summary>
        /// Makes the play event go out at most once per selected sheet; it is reset on each new
        /// selection.
        /// </summary>
        private bool _alreadySentPlayEvent;

        public FreeStylePlayerPresenter(
            FreeStylePlayerView view,
            ScreenManager screenManager,
            PlayerManager playerManager,
            SheetManager sheetManager,
            Event.EventManager eventManager,
            FeatureDiscoveryManager featureDiscoveryManager)
        {
            Precondition.CheckNotNull(view);
            Precondition.CheckNotNull(screenManager);
            Precondition.CheckNotNull(playerManager);
            Precondition.CheckNotNull(sheetManager);
            Precondition.CheckNotNull(eventManager);
            Precondition.CheckNotNull(featureDiscoveryManager);

            _view = view;
            _screenManager = screenManager;
            _playerManager = playerManager;
            _sheetManager = sheetManager;
            _eventManager = eventManager;
            _featureDiscoveryManager = featureDiscoveryManager;

            // The player starts collapsed, with no player subscriptions, until a sheet is loaded.
            Collapse();

            // ToDiscover highlights the import button at once. Any state other than ToDiscover or
            // Discovered subscribes to state changes, so the highlight can appear later when the
            // state becomes ToDiscover. A Discovered feature needs neither.
            DiscoveryState discoveryState =
                _featureDiscoveryManager.GetDiscoveryState(Feature.ImportMusic);

            if (discoveryState == DiscoveryState.ToDiscover)
            {
                _view.HighlightImportButton(true);
            }
            else if (discoveryState != DiscoveryState.Discovered)
            {
                _featureDiscoveryManager.DiscoveryStateChangeEvent += OnFeatureStatusChanged;
            }
        }

        /// <summary>
        /// Removing a handler that was never added does nothing for C# events, so this works
        /// whichever branch the constructor took.
        /// </summary>
        public void Destroy()
        {
            UnregisterPlayerManagerCallbacks();
            _featureDiscoveryManager.DiscoveryStateChangeEvent -= OnFeatureStatusChanged;
        }

        public void OnScreenShow()
        {
            RestorePlayer();
        }

        /// <summary>
        /// Pauses playback before opening the catalogue, which reports back through
        /// OnMusicSheetSelected. Opening the catalogue counts as discovering the import feature, so
        /// the highlight is cleared and the state listener is removed.
        /// </summary>
        public void OnImportMusicButtonClicked()
        {
            _playerManager.PauseMusic();
            _eventManager.SendFreeCatalogueOpened();
            _screenManager.ShowFreeStyleCatalogue(OnMusicSheetSelected, ScreenTransitionOrientation.Bottom);
            _view.HighlightImportButton(false);
            if (_featureDiscoveryManager.GetDiscoveryState(Feature.ImportMusic) !=
                DiscoveryState.Discovered)
            {
                _featureDiscoveryManager.MarkFeatureAsDiscovered(Feature.ImportMusic);

                _featureDiscoveryManager.DiscoveryStateChangeEvent -= OnFeatureStatusChanged;
            }
        }

        /// <summary>
        /// Polls only while a sheet is loaded, the view is displayed, the player's loaded music
        /// name equals this sheet's accompaniment file name, and music is playing.
        /// </summary>
        public void OnUpdate()
        {
            bool isNecessaryCheckProgress =
                _sheet != null && _view.isViewDisplayed();

            if (!isNecessaryCheckProgress)
            {
                return;
            }

            string accFileName = _sheet.GetAccFileName();
            string loadedMusicFileName = _playerManager.GetLoadedMusicName();
            if (accFileName != loadedMusicFileName)
            {
                return;
            }

            bool isPlayingMusic = _playerManager.IsPlayingMusic();
            if (!isPlayingMusic)
            {
                return;
            }

            // SyncProgress drops positions within 0.5 s of the last shown one, so although this
            // runs every frame the view refreshes about twice per second of playback.
            float playerTimePosition = (float) _playerManager.GetPlayerTimePosition();
            SyncProgress(_sheet, playerTimePosition);
        }

        /// <summary>
        /// playPause is the action the button currently shows, not the current state. Play starts
        /// music and, the first time for this sheet, sends the play event.
        /// </summary>
        public void OnPlayPauseButtonClicked(FreeStylePlayerViewPlayPause playPause)
        {
            switch (playPause)
            {
                case FreeStylePlayerViewPlayPause.Play:
                    _playerManager.PlayMusic();
                    if (!_alreadySentPlayEvent)
                    {
                        _eventManager.SendFreeCataloguePlayMusic();
                        _alreadySentPlayEvent = true;
                    }

                    break;
                case FreeStylePlayerViewPlayPause.Pause:
                    _playerManager.PauseMusic();
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(playPause), playPause, null);
            }
        }

        /// <summary>
        /// Converts the slider fraction into seconds; for example, 0.25 on a 200 s sheet gives 50
        /// s. The player seeks only if that differs from its actual position by more than 0.5 s, so
        /// a slider value that already matches playback causes no seek. A loaded sheet is required;
        /// without one this throws.
        /// </summary>
        public void OnSeekBarProgressChanged(float progressSliderValuePercent)
        {
            if (_sheet == null)
            {
                throw new Exception("Sheet should not be null");
            }

            float duration = _sheet.GetDuration();
            float progressSecond = progressSliderValuePercent * duration;
            bool isProgressChanged = IsProgressChanged(progressSecond);
            if (isProgressChanged)
            {
                _playerManager.SeekMusic(progressSecond);
                SyncProgress(_sheet, progressSecond);
            }
        }

        /// <summary>
        /// A null id means the catalogue closed without a choice. In that case the previous sheet,
        /// if any, is reloaded at its last position.
        /// </summary>
        private void OnMusicSheetSelected([CanBeNull] string sheetId)
        {
            if (sheetId == null)
            {
                RestorePlayer();
                return;
            }

            _alreadySentPlayEvent = false;
            Sheet.Sheet sheet = _sheetManager.GetSheet(sheetId);

            // A new sheet loads and seeks to zero, and the display is synced to zero before
            // loading.
            const float playerTimePosition = 0f;
            SyncProgress(sheet, playerTimePosition);
            LoadSheet(sheet, playerTimePosition);
        }

        /// <summary>
        /// External sheets and other sheets use different loaders. In both cases the seek is
        /// deferred to the load-completion callback, so it applies to the newly loaded track.
        /// Expand then shows the controls and re-registers the player handlers.
        /// </summary>
        private void LoadSheet(Sheet.Sheet sheet, float playerTimePosition)
        {
            _sheet = sheet;
            string accFileName = _sheet.GetAccFileName();
            if (_sheet is ExternalSheet)
            {
                _playerManager.LoadExternalMusic(accFileName, () => { _playerManager.SeekMusic(playerTimePosition); });
            }
            else
            {
                _playerManager.LoadInternalMusic(accFileName, () => { _playerManager.SeekMusic(playerTimePosition); });
            }

            Expand(_sheet);
        }

        /// <summary>
        /// Reloads the current sheet from scratch at the last synced position. This runs when the
        /// screen is shown again and when a catalogue visit ends without a choice.
        /// </summary>
        private void RestorePlayer()
        {
            if (_sheet == null)
            {
                return;
            }

            float playerTimePosition = _playerTimePosition;
            LoadSheet(_sheet, playerTimePosition);
            SyncProgress(_sheet, playerTimePosition);
        }

        private void Expand(Sheet.Sheet sheet)
        {
            string sheetTitle = sheet.GetTitle();
            _view.SetTitle(sheetTitle);
            _view.ShowTitle();
            _view.ShowProgressText();
            _view.ShowPlayPause();
            _view.ShowProgressSlider();
            _view.ShowExpandedBackground();
            _view.ShowRays();
            SyncPlayPause();
            RegisterPlayerManagerCallbacks();
        }

        private void Collapse()
        {
            _view.HideTitle();
            _view.HideProgressText();
            _view.HidePlayPause();
            _view.HideProgressSlider();
            _view.HideExpandedBackground();
            _view.HideRays();
            UnregisterPlayerManagerCallbacks();
        }

        /// <summary>
        /// The icon shows the next action: Pause while music plays, Play otherwise. The view stores
        /// it and passes it back on click.
        /// </summary>
        private void SyncPlayPause()
        {
            bool isPlayingMusic = _playerManager.IsPlayingMusic();
            var playPause = isPlayingMusic ? FreeStylePlayerViewPlayPause.Pause : FreeStylePlayerViewPlayPause.Play;
            _view.SetPlayPauseImage(playPause);
        }

        /// <summary>
        /// Unsubscribing first keeps each handler registered once, even though Expand runs on every
        /// load.
        /// </summary>
        private void RegisterPlayerManagerCallbacks()
        {
            UnregisterPlayerManagerCallbacks();
            _playerManager.MusicPlayingStateChanged += PlayerManagerOnMusicPlayingStateChanged;
            _playerManager.MusicEndOfFileReached += PlayerManagerOnMusicEndOfFileReached;
        }

        private void UnregisterPlayerManagerCallbacks()
        {
            _playerManager.MusicPlayingStateChanged -= PlayerManagerOnMusicPlayingStateChanged;
            _playerManager.MusicEndOfFileReached -= PlayerManagerOnMusicEndOfFileReached;
        }

        private void PlayerManagerOnMusicPlayingStateChanged(bool playing)
        {
            SyncPlayPause();
        }

        private void PlayerManagerOnMusicEndOfFileReached()
        {
            SyncPlayPause();
        }

        /// <summary>
        /// Compares against the player's real position, not the last displayed one. For example, a
        /// player at 49.8 s and a target of 50 s differ by 0.2 s, which is no change.
        /// </summary>
        private bool IsProgressChanged(float progressSecond)
        {
            double playerTimePosition = _playerManager.GetPlayerTimePosition();
            return Math.Abs(playerTimePosition - progressSecond) > ToleranceProgressSecond;
        }

        /// <summary>
        /// Only the import feature moving to ToDiscover is acted on; other features and states are
        /// ignored.
        /// </summary>
        private void OnFeatureStatusChanged(
            Feature feature,
            DiscoveryState state)
        {
            if (feature != Feature.ImportMusic)
            {
                return;
            }

            if (state == DiscoveryState.ToDiscover)
            {
                _view.HighlightImportButton(true);
            }
        }

        /// <summary>
        /// Skips positions closer than 0.5 s to the stored one. With 10.0 stored, 10.3 is ignored,
        /// while 10.6 is stored and shown. A difference of exactly 0.5 s does update.
        /// </summary>
        private void SyncProgress(Sheet.Sheet sheet, float playerTimePosition)
        {
            if (Math.Abs(_playerTimePosition - playerTimePosition) < ToleranceProgressSecond)
            {
                return;
            }

            _playerTimePosition = playerTimePosition;

            string progress = TimeUtils.TransformDurationAsReadableString(_playerTimePosition);
            _view.SetProgressText(progress);
            float progressPercent = ComputePlayerProgressPercent(sheet, playerTimePosition);
            _view.SetProgress(progressPercent);
        }

        /// <summary>
        /// Gives the position as a fraction of the sheet duration, which is written straight to the
        /// slider. For example, 50 s of 200 s gives 0.25. A null sheet yields 0.
        /// </summary>
        private static float ComputePlayerProgressPercent([CanBeNull] Sheet.Sheet sheet, float playerTimePosition)
        {
            if (sheet == null)
            {
                return 0;
            }

            return playerTimePosition / sheet.GetDuration();
        }
    }
}
