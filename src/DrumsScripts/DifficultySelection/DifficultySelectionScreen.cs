/*
 * Opens difficulty selection for a sheet and game mode. Through this interface the transition
 * orientation defaults to Bottom.
 */
using DrumsScripts.Screen;
using DrumsScripts.Sheet;
using DrumsScripts.Training;

namespace DrumsScripts.DifficultySelection
{
    public interface DifficultySelectionScreen
    {
        void ShowDifficultySelectionScreen(Sheet.Sheet sheet, GameMode gameMode, 
            ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom);
    }
}
