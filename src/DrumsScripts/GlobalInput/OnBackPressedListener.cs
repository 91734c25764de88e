/*
 * Handles a back press and returns a bool to its dispatcher.
 */
namespace DrumsScripts.GlobalInput
{
    public interface OnBackPressedListener
    {
        bool OnBackPressed();
    }
}
