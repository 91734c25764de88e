/*
 * Serves extra downloaded sheets, plus two id lists (display order and new sheets) that are read
 * and replaced whole.
 */
using System;
using System.Collections.Generic;
using DrumsScripts.Patch;
using DrumsScripts.Sheet;

namespace DrumsScripts.AdditionalContent
{
    public interface AdditionalContentProvider
    {
        List<ExternalSheet> GetAdditionalSheets();
        List<string> GetSheetIdsOrder();
        List<string> GetNewSheetIds();
        void SetSheetIdsOrder(List<string> sheetIdOrder);
        void SetNewSheetIds(List<string> newSheetIds);
        /// <summary>
        /// Gives no return value; success arrives only as the bool in the callback, so dependent
        /// work must run inside it.
        /// </summary>
        void SetAdditionalPatchData(PatchDataList patchDataList, Action<bool> callback);
    }
}
