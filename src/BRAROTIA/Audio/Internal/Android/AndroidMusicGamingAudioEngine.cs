/*
 * Android implementation of MusicGamingAudioEngine. It keeps the engine and the three units given
 * at construction and returns them as the cross-platform unit types. SetAudioRendering calls the
 * static Java setAudioRendering method on the AudioEngine class. Destroy calls Destroy on the
 * engine only.
 */
using BRAROTIA.Audio.Internal.Android.Mgae;
using UnityEngine;

namespace BRAROTIA.Audio.Internal.Android
{
    public class AndroidMusicGamingAudioEngine : MusicGamingAudioEngine
    {
        private readonly AudioEngine _audioEngine;
        private readonly AndroidMultiPlayer _multiPlayer;
        private readonly AndroidSampler _sampler;
        private readonly AndroidSamplingSynthUnit _samplingSynthUnit;

        public AndroidMusicGamingAudioEngine(AudioEngine audioEngine, AndroidMultiPlayer multiPlayer,
            AndroidSampler sampler, AndroidSamplingSynthUnit samplingSynthUnit)
        {
            _audioEngine = audioEngine;
            _multiPlayer = multiPlayer;
            _sampler = sampler;
            _samplingSynthUnit = samplingSynthUnit;
        }

        public Audio.MultiPlayerUnit GetMultiPlayerUnit()
        {
            return _multiPlayer;
        }

        public Audio.SamplerUnit GetSamplerUnit()
        {
            return _sampler;
        }

        public Audio.SamplingSynthUnit GetSamplingSynthUnit()
        {
            return _samplingSynthUnit;
        }

        public void SetAudioRendering(bool enable)
        {
            // The Java class is looked up by the package name plus ".AudioEngine" on each call. No
            // instance is needed, because the method is static.
            var audioEngineClass = new AndroidJavaClass(AudioMgaeAndroidConst.JavaPackageName + ".AudioEngine");
            audioEngineClass.CallStatic("setAudioRendering", enable);
        }

        public void Destroy()
        {
            // Only the engine's Destroy is called here; the units are not touched.
            _audioEngine.Destroy();
        }
    }
}
