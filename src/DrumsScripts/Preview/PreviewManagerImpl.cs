/*
 * Plays a preview clip of one sheet at a time through the player manager and tells listeners which
 * sheet is in preview and whether playback is running. StartPreview stops the current preview and
 * launches the new one, whose clip plays once loading finishes. StopPreview, or the player
 * reaching end of file, clears the sheet and raises SheetInPreviewChanged with null. The player is
 * fetched in Awake, so the other members rely on Awake having run.
 */
using System;
using DrumsScripts.Audio;
using DrumsScripts.DrumsScene;
using DrumsScripts.Sheet;
using JetBrains.Annotations;
using UnityEngine;

namespace DrumsScripts.Preview
{
    public class PreviewManagerImpl : MonoBehaviour, PreviewManager
    {
        // Events.
        public event Action<Sheet.Sheet> SheetInPreviewChanged;
        public event Action<bool> PreviewPlayingStateChanged;

        // State.
        [CanBeNull]
        private Sheet.Sheet _sheetInPreview = null;

        // Dependencies.
        private PlayerManager _playerManager;

        public void StartPreview(Sheet.Sheet sheet)
        {
            if (sheet == _sheetInPreview)
            {
                // Avoid stopping/restarting when touching the same, reducing ux flawsness.
                return;
            }

            StopPreview();
            LaunchPreview(sheet);
        }

        public void StopPreview(Sheet.Sheet sheet)
        {
            // Ignores requests for any sheet other than the one in preview, so a stop for an older
            // sheet cannot cut off another sheet's preview.
            if (sheet != _sheetInPreview)
            {
                return;
            }

            StopPreview();
        }

        public void StopPreview()
        {
            // Clears the sheet and raises the change event even when nothing was in preview.
            _sheetInPreview = null;

            _playerManager.StopMusic();
            SendSheetInPreviewChangedEvent();
        }

        public bool IsPlaying()
        {
            return _playerManager.IsPlayingMusic() && _sheetInPreview != null;
        }

        public double GetPreviewTotalTime()
        {
            // The total time comes straight from the player, even when no preview is active.
            return _playerManager.GetPlayerTotalTime();
        }

        public double GetPreviewCurrentTime()
        {
            return _sheetInPreview != null ? _playerManager.GetPlayerTimePosition() : 0;
        }

        public Sheet.Sheet GetSheetInPreview()
        {
            return _sheetInPreview;
        }

        private void LaunchPreview(Sheet.Sheet sheet)
        {
            _sheetInPreview = sheet;

            // Listeners learn of the new sheet before its clip has loaded; playback starts in the
            // load callback.
            SendSheetInPreviewChangedEvent();
            // The volume is reset to full on each launch, so a lower level set earlier on the
            // player does not carry into the preview.
            _playerManager.SetMusicVolume(1);

            string fileNameWithExtension = sheet.GetPrevFileName();

            if (sheet is ExternalSheet)
            {
                _playerManager.LoadExternalMusic(fileNameWithExtension, 
                                                 () => { _playerManager.PlayMusic(); });
            }
            else
            {
                _playerManager.LoadInternalMusic(fileNameWithExtension,
                                                 () => { _playerManager.PlayMusic(); });


            }
        }

        private void Awake()
        {
            _playerManager = DrumsSceneGraph.GetPlayerManager();
            _playerManager.MusicPlayingStateChanged += PlayerManagerOnMusicPlayingStateChanged;
            _playerManager.MusicEndOfFileReached += PlayerManagerOnMusicEndOfFileReached;
        }

        /// <summary>
        /// Removes both handlers added in Awake, so the player no longer calls into a destroyed
        /// component.
        /// </summary>
        private void OnDestroy()
        {
            // Clean listeners.
            _playerManager.MusicPlayingStateChanged -= PlayerManagerOnMusicPlayingStateChanged;
            _playerManager.MusicEndOfFileReached -= PlayerManagerOnMusicEndOfFileReached;           
        }

        private void PlayerManagerOnMusicEndOfFileReached()
        {
            _sheetInPreview = null;

            SendSheetInPreviewChangedEvent();
        }

        private void SendSheetInPreviewChangedEvent()
        {
            if (SheetInPreviewChanged != null)
            {
                SheetInPreviewChanged.Invoke(_sheetInPreview);
            }
        }

        private void PlayerManagerOnMusicPlayingStateChanged(bool state)
        {
            if (PreviewPlayingStateChanged != null)
            {
                PreviewPlayingStateChanged.Invoke(state);
            }
        }
    }
}
