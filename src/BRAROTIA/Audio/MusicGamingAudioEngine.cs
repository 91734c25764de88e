/*
 * Native audio engine facade: multi-player, sampler and sampling-synth units, a rendering switch
 * and teardown.
 */
using BRAROTIA.Audio.Internal.Android.Mgae;

namespace BRAROTIA.Audio
{
    public interface MusicGamingAudioEngine
    {
        MultiPlayerUnit GetMultiPlayerUnit();

        SamplerUnit GetSamplerUnit();

        SamplingSynthUnit GetSamplingSynthUnit();

        void SetAudioRendering(bool enable);

        void Destroy();
    }
}
