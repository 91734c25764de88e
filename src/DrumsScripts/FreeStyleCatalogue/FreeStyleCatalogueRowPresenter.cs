/*
 * Presenter for one catalogue sheet row: it shows the sheet's title, subtitle and duration, tracks
 * whether this row's sheet is the one currently previewing, and animates the preview progress. The
 * view calls Enable and Disable in strict alternation to attach to and detach from the preview
 * manager's events, SetModel to bind a sheet and click callback, and Update each frame. Clicking
 * the preview toggles this sheet's preview; clicking the row stops any preview and reports the
 * sheet id.
 */
using System;
using DrumsScripts.Common;
using DrumsScripts.Preview;
using DrumsScripts.Sheet;
using JetBrains.Annotations;
using UnityEngine.Assertions.Comparers;

namespace DrumsScripts.FreeStyleCatalogue
{
    public class FreeStyleCatalogueRowPresenter
    {
        private readonly FreeStyleCatalogueRowView _view;
        private readonly PreviewManager _previewManager;

        private Sheet.Sheet _sheet;
        private Action<string> _callback;
        /// <summary>
        /// Guards Enable and Disable: a repeated call throws instead of subscribing twice or
        /// unsubscribing nothing.
        /// </summary>
        private bool _enabled;
        /// <summary>
        /// True only while this row's own sheet is the previewing sheet and the preview manager
        /// reports playing; Update does nothing otherwise.
        /// </summary>
        private bool _isPlayingPreview;
        private readonly bool _deviceWithNotch;

        public FreeStyleCatalogueRowPresenter(FreeStyleCatalogueRowView view, PreviewManager previewManager, bool deviceWithNotch)
        {
            Precondition.CheckNotNull(view);
            Precondition.CheckNotNull(previewManager);
            _view = view;
            _previewManager = previewManager;
            _enabled = false;
            _deviceWithNotch = deviceWithNotch;
        }

        /// <summary>
        /// Syncs the preview state right away, since the preview may have started while this row
        /// was disabled, then applies notch padding from the flag fixed at construction.
        /// </summary>
        public void Enable()
        {
            if (_enabled)
            {
                throw new InvalidOperationException("Presenter already enabled.");
            }

            _enabled = true;

            _previewManager.SheetInPreviewChanged += PreviewManagerOnSheetInPreviewChanged;
            _previewManager.PreviewPlayingStateChanged += PreviewPlayingStateChanged;

            SyncPreviewState();

            if (_deviceWithNotch)
            {
                _view.EnableHorizontalPadding();
            }
            else
            {
                _view.DisableHorizontalPadding();
            }
        }

        public void Disable()
        {
            if (!_enabled)
            {
                throw new InvalidOperationException("Presenter already disabled.");
            }

            _enabled = false;
            _previewManager.SheetInPreviewChanged -= PreviewManagerOnSheetInPreviewChanged;
            _previewManager.PreviewPlayingStateChanged -= PreviewPlayingStateChanged;
        }

        /// <summary>
        /// Progress is current time over total time, so 15 of 30 gives a fill of 0.5. A total
        /// within 0.001 of zero throws to avoid dividing by it.
        /// </summary>
        public void Update()
        {
            if (!_isPlayingPreview)
            {
                return;
            }

            float previewTotalTime = (float) _previewManager.GetPreviewTotalTime();
            if (FloatComparer.AreEqual(previewTotalTime, 0, 0.001f))
            {
                throw new Exception("Total time should not be null");
            }

            long previewCurrentTime = (long) _previewManager.GetPreviewCurrentTime();
            _view.SetProgress(previewCurrentTime / previewTotalTime);
        }

        /// <summary>
        /// Rebinding to a new sheet re-syncs the indicator, because a reused row may have shown
        /// another sheet's preview state.
        /// </summary>
        public void SetModel(Sheet.Sheet sheet, Action<string> callback)
        {
            Precondition.CheckNotNull(sheet);
            Precondition.CheckNotNull(callback);
            _sheet = sheet;
            _callback = callback;

            string title = _sheet.GetTitle();
            _view.SetTitle(title);

            _view.SetSubtitle(_sheet.GetSubtitle());
            _view.SetDuration(TimeUtils.TransformDurationAsReadableString(_sheet.GetDuration()));

            SyncPreviewState();
        }

        /// <summary>
        /// Alternates row shading by position: even indices are darker, odd ones lighter.
        /// </summary>
        public void OnListIndexChanged(int listIndex)
        {
            if(listIndex % 2 == 0)
            {
                _view.SetRowBackgroundDarker();
            }
            else
            {
                _view.SetRowBackgroundLighter();
            }
        }

        public void OnPlayClicked()
        {
            Precondition.CheckNotNull(_sheet);
            _previewManager.StopPreview();
            _callback(_sheet.GetId());
        }

        private void PreviewManagerOnSheetInPreviewChanged([CanBeNull] Sheet.Sheet sheet)
        {
            SyncPreviewState(sheet);
        }

        private void PreviewPlayingStateChanged(bool isPlaying)
        {
            SyncPreviewState();
        }

        /// <summary>
        /// Compares by reference: if another sheet or none is in preview this starts this sheet's
        /// preview, otherwise it stops it.
        /// </summary>
        public void OnPreviewClicked()
        {
            Sheet.Sheet currentSheetInPreview = _previewManager.GetSheetInPreview();
            if (currentSheetInPreview != _sheet)
            {
                _previewManager.StartPreview(_sheet);
            }
            else
            {
                _previewManager.StopPreview(_sheet);
            }
        }

        private void SyncPreviewState()
        {
            Sheet.Sheet currentSheetInPreview = _previewManager.GetSheetInPreview();
            SyncPreviewState(currentSheetInPreview);
        }

        /// <summary>
        /// An unbound row has a null _sheet, but the explicit null check keeps it from matching
        /// when nothing is previewing.
        /// </summary>
        private void SyncPreviewState([CanBeNull] Sheet.Sheet currentSheetInPreview)
        {
            _isPlayingPreview = currentSheetInPreview != null && currentSheetInPreview == _sheet && _previewManager.IsPlaying();

             _view.SetPreviewIndicator(_isPlayingPreview);
        }
    }
}
