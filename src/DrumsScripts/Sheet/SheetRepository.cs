/*
 * Loads sheets, announces when they are ready, and serves them by id, as a full list, or through a
 * test id.
 */
using System;
using System.Collections.Generic;

namespace DrumsScripts.Sheet
{
    public interface SheetRepository
    {
        event Action OnSheetsLoaded;

        Sheet GetSheet(string sheetMusicId);

        string GetSheetTestId();

        List<Sheet> GetAllSheets();

        bool AreSheetLoaded();
    }
}
