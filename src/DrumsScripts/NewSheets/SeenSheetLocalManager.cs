/*
 * Tracks which sheets count as new by keeping a stored list of seen sheet ids, where a sheet is
 * new while its id is absent. Once sheets are loaded, an empty store is seeded with every existing
 * sheet except those the additional content provider flags as new, so on first run only the
 * flagged sheets show as new.
 */
using System.Collections.Generic;
using DrumsScripts.AdditionalContent;
using DrumsScripts.Common;
using DrumsScripts.Sheet;
using JetBrains.Annotations;

namespace DrumsScripts.NewSheets
{
    public class SeenSheetLocalManager : SeenSheetManager
    {
        [NotNull] private readonly SeenSheetStorage _seenSheetStorage;
        [NotNull] private readonly SheetManager _sheetManager;
        [NotNull] private readonly AdditionalContentProvider _additionalContentProvider;

        public SeenSheetLocalManager([NotNull] SeenSheetStorage seenSheetStorage, [NotNull] SheetManager sheetManager,
            [NotNull] AdditionalContentProvider additionalContentProvider)
        {
            Precondition.CheckNotNull(seenSheetStorage);
            Precondition.CheckNotNull(sheetManager);
            Precondition.CheckNotNull(additionalContentProvider);

            _seenSheetStorage = seenSheetStorage;
            _sheetManager = sheetManager;
            _additionalContentProvider = additionalContentProvider;

            // Init needs the full sheet list, so it waits for the load event if sheets are not
            // ready yet.
            if (_sheetManager.AreSheetLoaded())
            {
                Init();
            }
            else
            {
                _sheetManager.OnSheetsLoaded += Init;
            }
        }

        public bool IsSheetNew([NotNull] string sheetId)
        {
            return !_seenSheetStorage.GetSeenSheets().Contains(sheetId);
        }

        public void MarkSheetAsSeen([NotNull] string sheetId)
        {
            var seenSheets = _seenSheetStorage.GetSeenSheets();

            // Ids already present are skipped, which avoids duplicates and needless writes.
            if (seenSheets.Contains(sheetId)) return;

            seenSheets.Add(sheetId);

            _seenSheetStorage.SaveSeenSheets(seenSheets);
        }

        private void Init()
        {
            // A non-empty store means seeding already happened; an empty seeding result leaves the
            // store empty, so seeding runs again on a later Init.
            if (_seenSheetStorage.GetSeenSheets().Count != 0)
            {
                return;
            }

            var sheetIds = new List<string>();
            var newSheetIds = _additionalContentProvider.GetNewSheetIds();

            foreach (var sheet in _sheetManager.GetAllSheets())
            {
                // For example, sheets A, B and C with C flagged new store [A, B], so only C
                // reports as new.
                if (newSheetIds.Contains(sheet.GetId())) continue;

                sheetIds.Add(sheet.GetId());
            }

            _seenSheetStorage.SaveSeenSheets(sheetIds);
        }
    }
}
