/*
 * Keeps the application's focus state from Unity's OnApplicationFocus callback; HasFocus reports
 * false until the first callback arrives.
 */
using UnityEngine;

namespace DrumsScripts.ApplicationFocus
{
    public class ApplicationFocusManagerBehaviour : MonoBehaviour, ApplicationFocusManager
    {
        public event OnFocusChanged FocusChangedEvent;

        private bool _hasFocus;

        public bool HasFocus()
        {
                return _hasFocus;
        }

        private void OnApplicationFocus(bool hasFocus)
        {
                // The flag is stored before the event fires, so handlers that call HasFocus see
                // the new value.
                _hasFocus = hasFocus;

                if (FocusChangedEvent != null)
                {
                        FocusChangedEvent();
                }
        }
    }
}
