/*
 * Android-side engine that exposes the same three units as MusicGamingAudioEngine, plus teardown.
 */
using UnityEngine;

namespace BRAROTIA.Audio.Internal.Android.Mgae
{
    public interface AudioEngine
    {
        MultiPlayerUnit GetMultiPlayerUnit();

        SamplerUnit GetSamplerUnit();

        SamplingSynthUnit GetSamplingSynthUnit();

        void Destroy();
    }
}
