/*
 * Unlock dialog view: hide, start an animation, and toggle a background for each quality level.
 */
using DrumsScripts.Screen;

namespace DrumsScripts.UnlockDialog
{
    public interface UnlockDialogView : Screen.Screen
    {
        void HideView();

        void StartAnimation();

        void SetHighQualityBackgroundVisibility(bool visible);

        void SetLowQualityBackgroundVisibility(bool visible);
    }
}
