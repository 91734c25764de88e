/*
 * One audio player: it loads from a disk path or a bundled resource with a completion callback,
 * offers play, pause, stop and seek, and sets volume, speed and repeat. Events report changes in
 * playing state and reaching the end of the file.
 */
using System;

namespace BRAROTIA.Audio
{
    public interface Player
    {
        event Action<Player, bool> PlayingStateChanged;

        event Action<Player> EndOfFileReached;

        void LoadExternal(string diskPath, Action<LoadingResult> completion);

        void LoadInternal(string resourcePath, Action<LoadingResult> completion);

        void Play();

        void Pause();

        void Stop();

        bool IsPlaying();

        float GetTotalTime();

        float GetCurrentTime();

        void Seek(float time);

        void SetVolume(float newVolume);

        float GetVolume();

        void SetSpeed(float newSpeed);

        float GetSpeed();

        void SetRepeat(bool enable);

        bool IsRepeat();
    }
}
