/*
 * Routes the Escape key to back-press listeners grouped by priority. Each press restarts a 0.25 s
 * delayed job. That job asks Pause listeners first, then NavigationBack, then Quit, and stops at
 * the first listener that reports the press handled. Listeners are added and removed at runtime
 * through the two public methods.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DrumsScripts.GlobalInput
{
    public class GlobalInputManagerImpl : MonoBehaviour, GlobalInputManager
    {
        /// <summary>
        ///     Priority order the listeners will be notified.
        /// </summary>
        public enum Priority
        {
            Quit,
            NavigationBack,
            Pause
        }

        /// <summary>
        /// One list per priority, all created in Awake. Within a list, earlier listeners are asked
        /// first.
        /// </summary>
        private Dictionary<Priority, List<OnBackPressedListener>> _onBackPressedListeners;
        private Coroutine _handleKeyCodeEscapeCoroutine;

        private void Awake()
        {
            _onBackPressedListeners = new Dictionary<Priority, List<OnBackPressedListener>>();
            _onBackPressedListeners[Priority.Quit] = new List<OnBackPressedListener>();
            _onBackPressedListeners[Priority.NavigationBack] = new List<OnBackPressedListener>();
            _onBackPressedListeners[Priority.Pause] = new List<OnBackPressedListener>();
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Restarting the job on each press means several presses within 0.25 s produce a
                // single notification.
                if (_handleKeyCodeEscapeCoroutine != null)
                {
                    StopCoroutine(_handleKeyCodeEscapeCoroutine);
                }

                _handleKeyCodeEscapeCoroutine = StartCoroutine(HandleKeyCodeEscapeJob());
            }
        }

        /// <summary>
        /// Returns false for a null listener. A NavigationBack listener is moved or inserted to the
        /// front, so the most recently added one is asked first, and the call returns true even if
        /// the listener was already present. Other priorities append at the end and reject
        /// duplicates with false. The same listener may sit under several priorities.
        /// </summary>
        public bool AddOnBackPressedListeners(OnBackPressedListener listener, Priority priority)
        {
            if (listener == null)
            {
                return false;
            }
			
            var containsListener = _onBackPressedListeners[priority].Contains(listener);
			
            // Move listeners with nav priority to top (if currently in the list)
            if (priority == Priority.NavigationBack)
            {
                if (containsListener)
                {
                    _onBackPressedListeners[priority].Remove(listener);
                }
                
                _onBackPressedListeners[priority].Insert(0, listener);
                return true;
            }
			
            if (containsListener)
            {
                return false;
            }
            _onBackPressedListeners[priority].Add(listener);
            return true;
        }

        /// <summary>
        /// Removes the listener from the first priority list that holds it and stops there. A
        /// listener registered under several priorities needs one call per list.
        /// </summary>
        public bool RemoveOnBackPressedListeners(OnBackPressedListener listener)
        {
            foreach (var priority in _onBackPressedListeners.Keys)
            {
                if (_onBackPressedListeners[priority].Remove(listener))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The enum declares Quit, NavigationBack, Pause, but notification runs in the reverse of
        /// that order.
        /// </summary>
        private IEnumerator HandleKeyCodeEscapeJob()
        {
            yield return new WaitForSeconds(0.25f);
            if (NotifyListenersByPriority(Priority.Pause))
            {
                yield break;
            }

            if (NotifyListenersByPriority(Priority.NavigationBack))
            {
                yield break;
            }

            NotifyListenersByPriority(Priority.Quit);
        }
        
        /// <summary>
        /// Returns true at the first listener whose OnBackPressed returns true, so later listeners
        /// in the list are not asked. An empty list returns false.
        /// </summary>
        private bool NotifyListenersByPriority(Priority priority)
        {
            var onBackPressedListeners = _onBackPressedListeners[priority];
            foreach (var onBackPressedListener in onBackPressedListeners)
            {
                if (onBackPressedListener.OnBackPressed())
                {
                    return true;
                }
            }
            return false;
        }
    }
}
