/*
 * Shows the onboarding inactivity popup once 9 seconds pass without the timer being restarted or
 * stopped. StartTimer cancels any pending countdown and starts a coroutine on the supplied
 * MonoBehaviour. If that coroutine completes its wait, it asks ScreenManager to show the popup
 * from the bottom, then raises OnInactivityPopupDisplayed. Calling StartTimer again restarts the
 * full wait, and StopTimer cancels it.
 */
using System;
using System.Collections;
using DrumsScripts.Common;
using DrumsScripts.Screen;
using UnityEngine;

namespace DrumsScripts.OnBoardingInactivityPopup
{
    public class OnBoardingInactivityPopupManagerImpl : OnBoardingInactivityPopupManager
    {
        private const float InactivityTimerDurationInSecond = 9f;

        private readonly MonoBehaviour _monoBehaviour;
        private readonly ScreenManager _screenManager;
        private Coroutine _inactivityTimerCoroutine;
        /// <summary>
        /// One WaitForSeconds instance is created in the constructor and reused by every countdown.
        /// </summary>
        private readonly WaitForSeconds _inactivityTimerYieldInstruction;

        public OnBoardingInactivityPopupManagerImpl(MonoBehaviour monoBehaviour, ScreenManager screenManager)
        {
            Precondition.CheckNotNull(monoBehaviour);
            Precondition.CheckNotNull(screenManager);

            _monoBehaviour = monoBehaviour;
            _screenManager = screenManager;
            _inactivityTimerYieldInstruction = new WaitForSeconds(InactivityTimerDurationInSecond);
        }

        public event Action OnInactivityPopupDisplayed;

        public void StartTimer()
        {
            // Stopping first guarantees at most one countdown is running, so each StartTimer
            // restarts from the full 9 seconds.
            StopTimer();
            _inactivityTimerCoroutine = _monoBehaviour.StartCoroutine(InactivityTimerRoutine());
        }

        public void StopTimer()
        {
            if (_inactivityTimerCoroutine == null)
            {
                return;
            }

            _monoBehaviour.StopCoroutine(_inactivityTimerCoroutine);
            _inactivityTimerCoroutine = null;
        }

        private IEnumerator InactivityTimerRoutine()
        {
            yield return _inactivityTimerYieldInstruction;
            // The popup is shown before the event fires, so handlers run with the popup already
            // requested.
            _screenManager.ShowOnBoardingInactivityPopupScreen(ScreenTransitionOrientation.Bottom);

            if (OnInactivityPopupDisplayed != null)
            {
                OnInactivityPopupDisplayed();
            }

            // Clearing the handle after completion makes a later StopTimer a no-op instead of
            // stopping a finished coroutine.
            _inactivityTimerCoroutine = null;
        }
    }
}
