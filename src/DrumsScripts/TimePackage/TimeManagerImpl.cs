/*
 * Tracks a playback position that follows the sound system's clock while playing, and reports each
 * advance to subscribers with the delta and the new time. Play and Pause gate the updates, and
 * Reset moves the position and stops.
 */
using System;

namespace DrumsScripts.TimePackage
{
    public class TimeManagerImpl : TimeManager
    {
        private double _currentTime;
        private bool _isPlaying;
        private Action<double, double> _onCurrentTimeAdvanced;

        public TimeManagerImpl()
        {
            _isPlaying = false;
            _currentTime = 0;
        }

        public event Action<double, double> OnCurrentTimeAdvanced
        {
            add => _onCurrentTimeAdvanced += value;
            remove => _onCurrentTimeAdvanced -= value;
        }

        public void Play()
        {
            _isPlaying = true;
        }

        public void Pause()
        {
            _isPlaying = false;
        }

        public bool IsPlaying()
        {
            return _isPlaying;
        }

        public void SetTime(double soundSystemCurrentTime, double deltaTime)
        {
            if (!_isPlaying)
            {
                return;
            }

            double newTime;

            // A sound time of zero or less counts as a reset. The position advances by deltaTime
            // but is capped at 0, e.g. -0.5 plus 0.2 gives -0.3, while 0.1 plus 0.02 gives 0.
            bool isTimeReset = soundSystemCurrentTime <= 0;
            if (isTimeReset)
            {
                newTime = Math.Min(0, _currentTime + deltaTime);
            }
            else
            {
                newTime = soundSystemCurrentTime;
            }

            // deltaTime is recomputed from the actual jump, so moving from 1.0 to 1.5 reports 0.5
            // whatever frame delta was passed in. It is negative if the time moves backwards.
            deltaTime = newTime - _currentTime;
            _currentTime = newTime;

            _onCurrentTimeAdvanced?.Invoke(deltaTime, _currentTime);
        }

        /// <summary>
        /// Does not notify subscribers.
        /// </summary>
        public void Reset(float resetTime)
        {
            _currentTime = resetTime;
            _isPlaying = false;
        }

        public double GetCurrentTime()
        {
            return _currentTime;
        }
    }
}
