/*
 * Wraps an AudioManager as a PlayerManager: every call is passed straight on to it, and its two
 * music events are raised again from this object so listeners depend only on this wrapper. The
 * subscriptions are made in the constructor and are never removed, so this wrapper stays attached
 * to the audio manager for as long as that manager lives. PlayMusic is the only method that adds a
 * step of its own.
 */
using System;
using DrumsScripts.Common;

namespace DrumsScripts.Audio
{
	public class PlayerManagerImpl : PlayerManager
	{
		private readonly AudioManager _audioManager;

		public PlayerManagerImpl(AudioManager audioManager)
		{
			// A null manager is rejected here, before any event subscription is attempted.
			Precondition.CheckNotNull(audioManager);

			_audioManager = audioManager;

			_audioManager.MusicPlayingStateChanged += AudioManagerOnMusicPlayingStateChanged;
			_audioManager.MusicEndOfFileReached += AudioManagerOnMusicEndOfFileReached;
		}

		public event Action<bool> MusicPlayingStateChanged;
		public event Action MusicEndOfFileReached;

		public void LoadInternalMusic(string musicName, Action onLoadedCallback = null)
		{
			_audioManager.LoadInternalMusic(musicName, onLoadedCallback);
		}

		public void LoadExternalMusic(string musicName, Action onLoadedCallback = null)
		{
			_audioManager.LoadExternalMusic(musicName, onLoadedCallback);
		}

		public bool IsPlayingMusic()
		{
			return _audioManager.IsPlayingMusic();
		}

		public string GetLoadedMusicName()
		{
			return _audioManager.GetLoadedMusicName();
		}

		public void PlayMusic()
		{
			// Audio rendering is switched on before playback so a player that was paused or muted
			// through SetAudioRendering(false) can be heard again.
			_audioManager.SetAudioRendering(true);
			_audioManager.PlayMusic();
		}

		public double GetPlayerTimePosition()
		{
			return _audioManager.GetPlayerTimePosition();
		}

		public double GetPlayerTotalTime()
		{
			return _audioManager.GetPlayerTotalTime();
		}

		public void SeekMusic(float time)
		{
			_audioManager.SeekMusic(time);
		}

		public void PauseMusic()
		{
			_audioManager.PauseMusic();
		}

		public void StopMusic()
		{
			_audioManager.StopMusic();
		}

		public void SetMusicVolume(float volume)
		{
			_audioManager.SetMusicVolume(volume);
		}

		public void SetAudioRendering(bool isAudioRendering)
		{
			_audioManager.SetAudioRendering(isAudioRendering);
		}


		/// <summary>
		/// Re-raises the manager's state change with the same flag; with no subscribers it does
		/// nothing.
		/// </summary>
		private void AudioManagerOnMusicPlayingStateChanged(bool state)
		{
			if (MusicPlayingStateChanged != null)
			{
				MusicPlayingStateChanged(state);
			}
		}

		/// <summary>
		/// Re-raises end of file; the null check makes it a no-op when nobody listens.
		/// </summary>
		private void AudioManagerOnMusicEndOfFileReached()
		{
			if (MusicEndOfFileReached != null)
			{
				MusicEndOfFileReached();
			}
		}
	}
}
