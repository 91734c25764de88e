/*
 * Tells whether a sheet id is new and marks ids as seen.
 */
namespace DrumsScripts.NewSheets
{
    public interface SeenSheetManager
    {
        bool IsSheetNew(string sheetId);
        void MarkSheetAsSeen(string sheetId);
    }
}
