/*
 * Keeps the sheet ID order and the new sheet IDs, which are read from storage once at construction
 * and written back on each change. It also keeps a list of downloaded external sheets that lives
 * only in memory. Patch data is flattened into sheets and passed to the downloader, and the
 * downloader's result replaces the sheet list before the caller's callback runs.
 */
using System;
using System.Collections.Generic;
using DrumsScripts.Common;
using DrumsScripts.Patch;
using DrumsScripts.Sheet;

namespace DrumsScripts.AdditionalContent
{
    // Class for internal usage only.
    internal class AdditionalContentProviderImpl : AdditionalContentProvider
    {
        private readonly AdditionalContentProviderStorage _additionalContentProviderStorage;
        private readonly ExternalSheetDownloader _sheetDownloader;
        private readonly List<string> _sheetIdsOrder;
        private readonly List<string> _newSheetIds;
        private readonly List<ExternalSheet> _sheets;
        
        internal AdditionalContentProviderImpl(AdditionalContentProviderStorage additionalContentProviderStorage,
                                               ExternalSheetDownloader sheetDownloader)
        {
            Precondition.CheckNotNull(additionalContentProviderStorage);
            Precondition.CheckNotNull(sheetDownloader);
            
            _additionalContentProviderStorage = additionalContentProviderStorage;
            _sheetDownloader = sheetDownloader;
            _sheetIdsOrder = _additionalContentProviderStorage.ReadSheetIdsOrder();
            _newSheetIds = _additionalContentProviderStorage.ReadNewSheetIds();
            _sheets = new List<ExternalSheet>();
        }
        
        /// <summary>
        /// These getters return copies, so callers cannot change the lists this provider owns.
        /// </summary>
        public List<ExternalSheet> GetAdditionalSheets()
        {
            return new List<ExternalSheet>(_sheets);
        }

        public List<string> GetSheetIdsOrder()
        {
            return new List<string>(_sheetIdsOrder);
        }

        public List<string> GetNewSheetIds()
        {
            return new List<string>(_newSheetIds);
        }

        /// <summary>
        /// Null or an empty list clears the order. In every case the resulting list, possibly
        /// empty, is written to storage.
        /// </summary>
        public void SetSheetIdsOrder(List<string> sheetIdOrder)
        {
            _sheetIdsOrder.Clear();
            if (sheetIdOrder != null && sheetIdOrder.Count > 0)
            {
                _sheetIdsOrder.AddRange(sheetIdOrder);
            }
            
            _additionalContentProviderStorage.WriteSheetIdsOrder(_sheetIdsOrder);
        }
        
        /// <summary>
        /// Follows the same clear-then-copy rule as SetSheetIdsOrder and persists through the
        /// new-IDs storage entry.
        /// </summary>
        public void SetNewSheetIds(List<string> newSheetIds)
        {
            _newSheetIds.Clear();
            if (newSheetIds != null && newSheetIds.Count > 0)
            {
                _newSheetIds.AddRange(newSheetIds);
            }

            _additionalContentProviderStorage.WriteNewSheetIds(_newSheetIds);
        }

        public void SetAdditionalPatchData(PatchDataList patchDataList, Action<bool> callback)
        {
            List<Sheet.Sheet> externalSheets = new List<Sheet.Sheet>();

            // Sheets from all patches are gathered, in patch order, into one list for a single
            // download call.
            foreach (PatchData patchData in patchDataList.Patches)
            {
                List<Sheet.Sheet> sheetsFromPatch = patchData.GetSheets();
                externalSheets.AddRange(sheetsFromPatch);
            }
            
            // The sheet list is replaced with whatever the downloader returns, even when success
            // is false; the callback may be null.
            _sheetDownloader.GetExternalSheet(externalSheets, (success, downloadedSheets) =>
            {
                _sheets.Clear();
                _sheets.AddRange(downloadedSheets);
                callback?.Invoke(success);
            } );
        }
    }
}
