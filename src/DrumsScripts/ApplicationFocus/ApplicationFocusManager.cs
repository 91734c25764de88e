/*
 * Reports focus. The change event passes no arguments, so handlers must call HasFocus to read the
 * new state.
 */
namespace DrumsScripts.ApplicationFocus
{
    public delegate void OnFocusChanged();

    public interface ApplicationFocusManager
    {
        event OnFocusChanged FocusChangedEvent;
        bool HasFocus();
    }
}
