/*
 * Shows the unlock dialog if appropriate and returns a bool for the caller.
 */
using DrumsScripts.Screen;

namespace DrumsScripts.UnlockDialog
{
    public interface UnlockDialogManager
    {
        bool ShowUnlockDialogIfAppropriate(ScreenTransitionOrientation transitionOrientation = ScreenTransitionOrientation.Bottom);
    }
}
