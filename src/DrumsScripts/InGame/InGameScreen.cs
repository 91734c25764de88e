/*
 * Shows the drums screen for a sheet, difficulty and mode. Hiding also takes an orientation, but
 * that one has no default.
 */
using DrumsScripts.Sheet;
using DrumsScripts.Training;
using DrumsScripts.Screen;

namespace DrumsScripts.InGame
{
    public interface InGameScreen
    {
        void ShowDrumsScreen(Sheet.Sheet sheet, SheetDifficulty sheetDifficulty, 
            GameMode gameMode, 
            ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom);

        void HideDrumsScreen(ScreenTransitionOrientation orientation);
    }
}
