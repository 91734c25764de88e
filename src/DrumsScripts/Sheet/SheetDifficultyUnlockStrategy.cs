/*
 * Decides whether a difficulty is locked, judged against a whole list of sheets.
 */
using DrumsScripts.Store;
using System.Collections.Generic;
using UnityEngine;

namespace DrumsScripts.Sheet
{
    public interface SheetDifficultyUnlockStrategy
    {
        bool IsSheetDifficultyLocked(SheetDifficulty sheetDifficulty, List<Sheet> sheets);
    }
}
