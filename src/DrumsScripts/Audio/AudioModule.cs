/*
 * Lazily creates and caches the audio manager and the player manager. Both share one engine made
 * by the injected factory on the first GetAudioManager call. The game object passed to the
 * constructor is checked for null but is not stored.
 */
using DrumsScripts.Common;
using JetBrains.Annotations;
using BRAROTIA.Audio;
using UnityEngine;

namespace DrumsScripts.Audio
{
    public class AudioModule
    {
        private readonly BRAROTIA.Audio.AudioEngineFactory _audioEngineFactory;
        [CanBeNull] private AudioManager _audioManager;
        [CanBeNull] private PlayerManager _playerManager;

        public AudioModule([NotNull] GameObject gameObject, [NotNull] AudioEngineFactory audioEngineFactory)
        {
            Precondition.CheckNotNull(gameObject);
            Precondition.CheckNotNull(audioEngineFactory);

            _audioEngineFactory = audioEngineFactory;
        }

        /// <summary>
        /// The engine and manager are created only on the first call, and later calls return the
        /// same instance.
        /// </summary>
        [NotNull]
        public AudioManager GetAudioManager()
        {
            if (_audioManager == null)
            {
                var audioEngine = _audioEngineFactory.CreateForApp(1, 24, -1);
                _audioManager = new AudioManagerImpl(audioEngine);
            }

            return _audioManager;
        }

        /// <summary>
        /// It is built on GetAudioManager, so requesting the player manager first also creates the
        /// audio manager, and both use the same engine.
        /// </summary>
        [NotNull]
        public PlayerManager GetPlayerManager()
        {
            if (_playerManager == null)
            {
                var audioManager = GetAudioManager();
                _playerManager = new PlayerManagerImpl(audioManager);
            }

            return _playerManager;
        }
    }
}
