/*
 * Turns horizontal touch movement into left or right swipe events for onboarding. After
 * StartInputCoroutine, InputRoutine polls Input.touches every frame and follows one main finger,
 * the first to begin after a reset. A touch start opens a short window timed by
 * DetectionDelayRoutine. A single move step of at least kMoveTreshold pixels inside that window
 * raises SwipeDetected, where true means the finger moved toward smaller x. Each swipe attempt,
 * and the end or cancel of the main finger, calls ResetDetection, so each touch raises at most one
 * event.
 */
using System.Collections;
using UnityEngine;

namespace DrumsScripts.OnBoarding
{
    public class OnBoardingSwipeRecognizer : MonoBehaviour
    {
        public delegate void Swipe(bool leftDirection);

        public event Swipe SwipeDetected;

        /// <summary>
        /// Length, in seconds, of the window after touch start in which a swipe counts.
        /// </summary>
        public float kDetectionTime = 0.2f;
        /// <summary>
        /// Minimum horizontal distance, in screen pixels, between two consecutive move reports of
        /// the main finger.
        /// </summary>
        public float kMoveTreshold = 18f;

        /// <summary>
        /// Sentinel meaning that no main finger is being tracked.
        /// </summary>
        private const int kInvalidTouchId = -777;
        /// <summary>
        /// Sentinel x position used while no touch is tracked.
        /// </summary>
        private const int kVeryFarTouch = -7777;

        private Coroutine _inputCoroutine;
        private float _currentX;
        private float _previousX;
        private Coroutine _detectionDelayCoroutine;
        private bool _isInDetectionDelay;
        private int _currentTouchId;

        /// <summary>
        /// Fields default to 0, and 0 could match a real fingerId. Resetting here puts the
        /// sentinels in place before any input is read.
        /// </summary>
        private void Awake()
        {
            ResetDetection();
        }

        public void StartInputCoroutine()
        {
            if (_inputCoroutine != null)
            {
                return;
            }

            // Starting from a clean state drops any touch left half-tracked by an earlier run.
            ResetDetection();
            _inputCoroutine = StartCoroutine(InputRoutine());
        }

        public void StopInputCoroutine()
        {
            if (_inputCoroutine != null)
            {
                StopCoroutine(_inputCoroutine);
                _inputCoroutine = null;
            }
        }

        /// <summary>
        /// The early return means a coroutine that has already finished still blocks a new start
        /// until StopDetectionDelayCoroutine clears the handle. That happens through
        /// ResetDetection, which runs at every touch end, cancel and swipe.
        /// </summary>
        private void StartDetectionDelayCoroutine()
        {
            if (_detectionDelayCoroutine != null)
            {
                return;
            }

            _detectionDelayCoroutine = StartCoroutine(DetectionDelayRoutine(kDetectionTime));
        }

        private void StopDetectionDelayCoroutine()
        {
            if (_detectionDelayCoroutine != null)
            {
                StopCoroutine(_detectionDelayCoroutine);
                _detectionDelayCoroutine = null;
            }
        }

        private IEnumerator InputRoutine()
        {
            while (true)
            {
                foreach (Touch touch in Input.touches)
                {
                    // This is set for every touch, including ignored ones, but each branch that
                    // reads it reads the value just written from the same touch.
                    _currentX = touch.position.x;

                    if (touch.phase == TouchPhase.Began)
                    {
                        // The first touch to begin while nothing is tracked becomes the main
                        // finger. Other fingers beginning afterwards are skipped until a reset.
                        if (_currentTouchId == kInvalidTouchId)
                        {
                            _currentTouchId = touch.fingerId;
                        }
                        else if (touch.fingerId != _currentTouchId)
                        {
                            // skip started touches that don't have MAIN FINGER.
                            continue;
                        }
                    }

                    switch (touch.phase)
                    {
                        case TouchPhase.Began:
                            StartDetectionDelayCoroutine();
                            _previousX = _currentX;
                            break;

                        case TouchPhase.Moved:
                            if (touch.fingerId == _currentTouchId)
                            {
                                // Displacement is measured between consecutive move reports, not
                                // from the start point, so a slow drag never triggers. For
                                // example, going from 300 to 270 gives 30 >= 18, and since 270 <
                                // 300 the swipe is reported as left. Steps of 10 pixels each only
                                // advance _previousX.
                                if (Mathf.Abs(_currentX - _previousX) >= kMoveTreshold)
                                {
                                    OnSwipeDetected(_currentX < _previousX);
                                }

                                _previousX = _currentX;
                            }

                            break;

                        case TouchPhase.Ended:
                            if (touch.fingerId == _currentTouchId)
                            {
                                ResetDetection();
                            }

                            break;

                        case TouchPhase.Canceled:
                            // Touch Canceled by the user :
                            // On Android devices, the current activity may be paused if the user presses the hardware back button or host button or puts the app in the background. All of these actions cancel the current touch.
                            if (touch.fingerId == _currentTouchId)
                            {
                                ResetDetection();
                            }

                            break;
                    }
                }

                // Waits one frame between polls. The loop runs until StopInputCoroutine stops it.
                yield return null;
            }

            // ReSharper disable once IteratorNeverReturns
        }

        private IEnumerator DetectionDelayRoutine(float delayInSec)
        {
            _isInDetectionDelay = true;
            yield return new WaitForSeconds(delayInSec);
            _isInDetectionDelay = false;
        }

        /// <summary>
        /// A move above the threshold after the window has closed raises nothing, but it still
        /// resets. That ends tracking of the touch, so a late swipe is simply discarded.
        /// </summary>
        private void OnSwipeDetected(bool leftDirection)
        {
            if (SwipeDetected != null && _isInDetectionDelay)
            {
                SwipeDetected(leftDirection);
            }

            ResetDetection();
        }

        /// <summary>
        /// After this call, further moves from the same finger no longer match _currentTouchId. A
        /// new touch must begin before another swipe can be detected.
        /// </summary>
        private void ResetDetection()
        {
            _isInDetectionDelay = false;
            _currentX = kVeryFarTouch;
            _previousX = kVeryFarTouch;
            _currentTouchId = kInvalidTouchId;
            StopDetectionDelayCoroutine();
        }
    }
}
