/*
 * Opens the unlock dialog, defaulting to Bottom, unlike ScreenManager's None.
 */
using DrumsScripts.Screen;

namespace DrumsScripts.UnlockDialog
{
    public interface UnlockDialogScreen
    {
        void Show(ScreenTransitionOrientation orientation = ScreenTransitionOrientation.Bottom);
    }
}
