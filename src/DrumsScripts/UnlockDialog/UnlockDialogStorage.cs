/*
 * A single shown flag for the unlock dialog, with no reset.
 */
namespace DrumsScripts.UnlockDialog
{
    public interface UnlockDialogStorage
    {
        bool IsShown();

        void MarkShown();
    }
}
