using System;
using DrumsScripts.Common;

namespace DrumsScripts.Audio
{
	public class PlayerManagerImpl : PlayerManager
	{
		private readonly AudioManager _audioManager;

		public PlayerManagerImpl(AudioManager audioManager)
		{
			Precondition.CheckNotNull(audioManager);

			this._audioManager = audioManager;

			this._audioManager.MusicPlayingStateChanged += this.AudioManagerOnMusicPlayingStateChanged;
			this._audioManager.MusicEndOfFileReached += this.AudioManagerOnMusicEndOfFileReached;
		}

		public event Action<bool> MusicPlayingStateChanged;
		public event Action MusicEndOfFileReached;

		public void LoadInternalMusic(string musicName, Action onLoadedCallback = null)
		{
			this._audioManager.LoadInternalMusic(musicName, onLoadedCallback);
		}

		public void LoadExternalMusic(string musicName, Action onLoadedCallback = null)
		{
			this._audioManager.LoadExternalMusic(musicName, onLoadedCallback);
		}

		public bool IsPlayingMusic()
		{
			return this._audioManager.IsPlayingMusic();
		}

		public string GetLoadedMusicName()
		{
			return this._audioManager.GetLoadedMusicName();
		}

		public void PlayMusic()
		{
			this._audioManager.SetAudioRendering(true);
			this._audioManager.PlayMusic();
		}

		public double GetPlayerTimePosition()
		{
			return this._audioManager.GetPlayerTimePosition();
		}

		public double GetPlayerTotalTime()
		{
			return this._audioManager.GetPlayerTotalTime();
		}

		public void SeekMusic(float time)
		{
			this._audioManager.SeekMusic(time);
		}

		public void PauseMusic()
		{
			this._audioManager.PauseMusic();
		}

		public void StopMusic()
		{
			this._audioManager.StopMusic();
		}

		public void SetMusicVolume(float volume)
		{
			this._audioManager.SetMusicVolume(volume);
		}

		public void SetAudioRendering(bool isAudioRendering)
		{
			this._audioManager.SetAudioRendering(isAudioRendering);
		}


		private void AudioManagerOnMusicPlayingStateChanged(bool state)
		{
			if (this.MusicPlayingStateChanged != null)
			{
				this.MusicPlayingStateChanged(state);
			}
		}

		private void AudioManagerOnMusicEndOfFileReached()
		{
			if (this.MusicEndOfFileReached != null)
			{
				this.MusicEndOfFileReached();
			}
		}
	}
}
