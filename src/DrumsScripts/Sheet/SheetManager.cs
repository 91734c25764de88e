/*
 * App-level access to sheets: lookup, lock state by sheet and by difficulty, the next playable
 * sheet, reward-video needs and a color for each difficulty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DrumsScripts.Sheet
{
    public interface SheetManager
    {
        event Action SheetLockStatesChangedEvent;
        event Action OnSheetsLoaded;

        Sheet GetSheet(string sheetMusicId);

        List<Sheet> GetAllSheets();

        bool IsSheetUnlocked(Sheet sheet);

        /// <summary>
        /// sheet defaults to null, so a difficulty can be checked without passing a sheet.
        /// </summary>
        bool IsSheetDifficultyLocked(SheetDifficulty sheetDifficulty, Sheet sheet = null);

        Sheet GetNextSheetPlayable(Sheet sheet);

        bool IsSheetRequieringRewardVideo(Sheet sheet);

        Color GetColor(SheetDifficulty sheetDifficulty);

        bool AreSheetLoaded();
    }
}
