/*
 * Builds the Android engine: it creates one native engine with the current activity as its
 * context, then wraps each of the engine's units in a Unity-facing adapter. A count of zero or
 * less gives a null config for that unit. The native engine is then created without that unit, and
 * its adapter is null as well.
 */
using JetBrains.Annotations;
using BRAROTIA.Audio.Internal.Android.Mgae;
using UnityEngine;

namespace BRAROTIA.Audio.Internal.Android
{
    public static class AndroidEngineFactory
    {
        [UsedImplicitly]
        public static MusicGamingAudioEngine Create
            (MonoBehaviour monoBehaviour, int nbPlayers, int nbSamples, int preferredNbTracks)
        {
            var audioConfig = new AudioEngineConfig(2, 0); // Stereo
            var multiPlayerConfig = nbPlayers > 0 ? new MultiPlayerConfig(nbPlayers) : null;
            var samplerConfig = nbSamples > 0 ? new SamplerConfig(nbSamples, 2) : null;
            var samplingSynthConfig = preferredNbTracks > 0 ? new SamplingSynthConfig(preferredNbTracks, 30) : null;

            // The Java UnityPlayer class exposes the running activity, which the native engine
            // takes as its Android context.
            var unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            var context = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
            var audioEngine = new AudioEngineImpl
                (context, audioConfig, samplerConfig, samplingSynthConfig, multiPlayerConfig);

            var androidMultiPlayer = multiPlayerConfig != null
                ? new AndroidMultiPlayer(audioEngine.GetMultiPlayerUnit(), nbPlayers)
                : null;

            var androidSampler = samplerConfig != null
                ? new AndroidSampler(monoBehaviour, audioEngine.GetSamplerUnit())
                : null;

            // The synth adapter keeps preferredNbTracks as its starting track count for
            // StopAllNotes.
            var androidSamplingSynthUnit = samplingSynthConfig != null
                ? new AndroidSamplingSynthUnit(
                    monoBehaviour, preferredNbTracks, audioEngine.GetSamplingSynthUnit())
                : null;

            return new AndroidMusicGamingAudioEngine(
                audioEngine, androidMultiPlayer, androidSampler, androidSamplingSynthUnit);
        }
    }
}
