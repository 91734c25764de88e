/*
 * Thin C# wrappers over Java objects of the native engine. The config wrapper holds a Java
 * AudioEngineConfig. The engine wrapper passes the context and configs to the Java AudioEngine
 * constructor, with null for any unit config that was not given. It then fetches and wraps only
 * the units whose config was supplied, so the getters for the other units return null.
 */
using UnityEngine;

namespace BRAROTIA.Audio.Internal.Android.Mgae
{
    public class AudioEngineConfig
    {
        private readonly AndroidJavaObject _this;

        public AudioEngineConfig(int nbChannels, int sharedMode)
        {
            _this = new AndroidJavaObject(
                AudioMgaeAndroidConst.JavaPackageName + ".AudioEngineConfig",
                nbChannels,
                sharedMode);
        }

        public AndroidJavaObject GetAndroidJavaObject()
        {
            // Exposes the wrapped Java object so it can be passed to other Java constructors, as
            // AudioEngineImpl does.
            return _this;
        }
    }

    public class AudioEngineImpl : AudioEngine
    {
        private readonly AndroidJavaObject _this;

        private readonly MultiPlayerUnitImpl _multiPlayerUnit;
        private readonly SamplerUnitImpl _samplerUnit;
        private readonly SamplingSynthUnitImpl _samplingSynthUnit;

        public AudioEngineImpl(AndroidJavaObject context, AudioEngineConfig audioEngineConfig,
            SamplerConfig samplerConfig, SamplingSynthConfig samplingSynthConfig,
            MultiPlayerConfig multiPlayerConfig)
        {
            _this = new AndroidJavaObject(
                AudioMgaeAndroidConst.JavaPackageName + ".AudioEngine",
                context,
                audioEngineConfig == null ? null : audioEngineConfig.GetAndroidJavaObject(),
                samplerConfig == null ? null : samplerConfig.GetAndroidJavaObject(),
                samplingSynthConfig == null ? null : samplingSynthConfig.GetAndroidJavaObject(),
                multiPlayerConfig == null ? null : multiPlayerConfig.GetAndroidJavaObject());

            if (multiPlayerConfig != null)
            {
                var unit = _this.Call<AndroidJavaObject>("getMultiPlayerUnit");
                _multiPlayerUnit = new MultiPlayerUnitImpl(unit);
            }

            if (samplerConfig != null)
            {
                var unit = _this.Call<AndroidJavaObject>("getSamplerUnit");
                _samplerUnit = new SamplerUnitImpl(unit);

                // The listener is not stored in a field of this class.
                var listener = new SamplerUnitImpl.Listener();
                listener.Attach(_samplerUnit);
            }

            if (samplingSynthConfig != null)
            {
                var unit = _this.Call<AndroidJavaObject>("getSamplingSynthUnit");
                _samplingSynthUnit = new SamplingSynthUnitImpl(unit);
            }
        }

        public MultiPlayerUnit GetMultiPlayerUnit()
        {
            return _multiPlayerUnit;
        }

        public SamplerUnit GetSamplerUnit()
        {
            return _samplerUnit;
        }

        public SamplingSynthUnit GetSamplingSynthUnit()
        {
            return _samplingSynthUnit;
        }

        public void Destroy()
        {
            // Only the Java engine is told to destroy itself; the unit wrappers held here are kept
            // and not cleared.
            _this.Call("destroy");
        }
    }
}
