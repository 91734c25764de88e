/*
 * MonoBehaviour entry point that builds audio engines; the app and game variants both pass
 * themselves and the same counts to the Android engine factory.
 */
using BRAROTIA.Audio.Internal.Android;

using UnityEngine;

namespace BRAROTIA.Audio {

// Central entry for audio factory
    public class AudioEngineFactory : MonoBehaviour {

        public MusicGamingAudioEngine CreateForApp(int nbPlayers, int nbSamples, int preferredNbTracks) {

            return AndroidEngineFactory.Create(this, nbPlayers, nbSamples, preferredNbTracks);

        }

        public MusicGamingAudioEngine CreateForGame(int nbPlayers, int nbSamples, int preferredNbTracks) {
            return AndroidEngineFactory.Create(this, nbPlayers, nbSamples, preferredNbTracks);
        }
    }

}
