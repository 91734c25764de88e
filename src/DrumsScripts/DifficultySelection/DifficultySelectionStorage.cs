/*
 * Remembers the last chosen SheetDifficulty; the setter returns a bool outcome.
 */
using DrumsScripts.Sheet;

namespace DrumsScripts.DifficultySelection
{
    public interface DifficultySelectionStorage
    {
        SheetDifficulty GetLastSheetDifficultySelected();

        bool SetLastSheetDifficultySelected(SheetDifficulty sheetDifficulty);
    }
}
