/*
 * Adds and removes back-press listeners, both returning bool. The priority type is nested in
 * GlobalInputManagerImpl.
 */
namespace DrumsScripts.GlobalInput
{
    public interface GlobalInputManager
    {
        bool AddOnBackPressedListeners(OnBackPressedListener listener, GlobalInputManagerImpl.Priority priority);
        bool RemoveOnBackPressedListeners(OnBackPressedListener listener);
    }
}
