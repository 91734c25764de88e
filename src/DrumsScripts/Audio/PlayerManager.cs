/*
 * Offers only the music members of AudioManager, with identical signatures and defaults. Since
 * neither interface derives from the other, a class has to implement PlayerManager explicitly to
 * be passed where a PlayerManager is expected.
 */
using System;
using JetBrains.Annotations;

namespace DrumsScripts.Audio
{
    public interface PlayerManager
    {
        event Action<bool> MusicPlayingStateChanged;
        event Action MusicEndOfFileReached;

        void LoadInternalMusic(string musicName, Action onLoadedCallback = null);
        
        void LoadExternalMusic(string musicName, Action onLoadedCallback = null);
        
        bool IsPlayingMusic();
        
        [CanBeNull]
        String GetLoadedMusicName();
        
        void PlayMusic();

        double GetPlayerTimePosition();
        
        double GetPlayerTotalTime();
        
        void SeekMusic(float time);
        
        void PauseMusic();

        void StopMusic();

        void SetMusicVolume(float volume);

        void SetAudioRendering(bool isAudioRendering);
    }
}
