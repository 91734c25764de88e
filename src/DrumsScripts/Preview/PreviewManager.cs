/*
 * Plays a preview of a sheet and reports which sheet is in preview, whether it is playing, and its
 * total and elapsed time.
 */
using System;
using DrumsScripts.Sheet;
using JetBrains.Annotations;

namespace DrumsScripts.Preview
{
    public interface PreviewManager
    {
        event Action<Sheet.Sheet> SheetInPreviewChanged;

        event Action<bool> PreviewPlayingStateChanged;

        void StartPreview(Sheet.Sheet sheet);

        void StopPreview(Sheet.Sheet sheet);

        void StopPreview();

        bool IsPlaying();

        double GetPreviewTotalTime();

        double GetPreviewCurrentTime();

        /// <summary>
        /// Annotated as possibly null, so check the result before use.
        /// </summary>
        [CanBeNull]
        Sheet.Sheet GetSheetInPreview();
    }
}
