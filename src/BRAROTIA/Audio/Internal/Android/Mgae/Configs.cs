/*
 * Java-side configurations of the multi-player (number of players), the sampler (number of samples,
 * samples sounding at once) and the sampling synth (tracks, polyphony).
 */
using UnityEngine;

namespace BRAROTIA.Audio.Internal.Android.Mgae
{
    /// <summary>
    /// Wraps a Java MultiPlayerConfig built with the number of players. GetAndroidJavaObject
    /// returns that object for Java calls.
    /// </summary>
    public class MultiPlayerConfig
    {
        private readonly AndroidJavaObject _this;

        /// <summary>
        /// The count goes straight to the Java constructor without any check here.
        /// </summary>
        public MultiPlayerConfig(int nbPlayers)
        {
            _this = new AndroidJavaObject(AudioMgaeAndroidConst.JavaPackageName + ".MultiPlayerConfig", nbPlayers);
        }

        public AndroidJavaObject GetAndroidJavaObject()
        {
            return _this;
        }
    }

    public class SamplerConfig
    {
        private readonly AndroidJavaObject _this;

        /// <summary>
        /// Both counts go to the Java SamplerConfig constructor in this order, and nothing is
        /// checked here.
        /// </summary>
        public SamplerConfig(int nbSamples, int maxSimultaneousSamples)
        {
            _this = new AndroidJavaObject(AudioMgaeAndroidConst.JavaPackageName + ".SamplerConfig", nbSamples,
                maxSimultaneousSamples);
        }

        public AndroidJavaObject GetAndroidJavaObject()
        {
            return _this;
        }
    }

    public class SamplingSynthConfig
    {
        private readonly AndroidJavaObject _this;

        /// <summary>
        /// Both values go to the Java SamplingSynthConfig constructor in this order, and nothing is
        /// checked here.
        /// </summary>
        public SamplingSynthConfig(int nbTracks, int maxPolyphony)
        {
            _this = new AndroidJavaObject(AudioMgaeAndroidConst.JavaPackageName + ".SamplingSynthConfig", nbTracks,
                maxPolyphony);
        }

        public AndroidJavaObject GetAndroidJavaObject()
        {
            return _this;
        }
    }
}
