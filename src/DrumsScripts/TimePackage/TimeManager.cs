/*
 * Playback clock: play, pause, reset to a given time, set from the sound system's time plus a
 * delta, and report the current time.
 */
using System;

namespace DrumsScripts.TimePackage
{
    public interface TimeManager
    {
        event Action<double, double> OnCurrentTimeAdvanced;

        void Play();

        void Pause();

        bool IsPlaying();

        void SetTime(double soundSystemCurrentTime, double deltaTime);

        void Reset(float resetTime);

        double GetCurrentTime();
    }
}
