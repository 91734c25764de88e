/*
 * Java sampler: samples addressed by their index in load order. Starts and stops arrive through a
 * Java listener (on the engine's thread) and are raised as events with the sample index.
 */
using System;
using UnityEngine;

namespace BRAROTIA.Audio.Internal.Android.Mgae
{
    /// <summary>
    /// Callers hold this interface; SamplerUnitImpl forwards each method to one Java sampler
    /// object, and the events fire only after a Listener has been attached to that implementation.
    /// </summary>
    public interface SamplerUnit
    {
        event Action<int> SampleStarted;
        event Action<int> SampleStopped;

        void Load(SamplePathHolder samplePathHolder);
        void PlaySample(int sampleIndex);
        void StopSample(int sampleIndex);
        float GetDuration(int sampleIndex);
    }

    public class SamplePathHolder
    {
        /// <summary>
        /// One Java SamplePathHolder is created for each C# holder when the field initializer runs,
        /// and each Add call appends to that same Java object in call order.
        /// </summary>
        private readonly AndroidJavaObject _this =
            new AndroidJavaObject(AudioMgaeAndroidConst.JavaPackageName + ".SamplePathHolder");

        public void AddResourcePath(string resourcePath)
        {
            _this.Call("addResourcePath", resourcePath);
        }

        public void AddDiskPath(string diskPath)
        {
            _this.Call("addDiskPath", diskPath);
        }

        public AndroidJavaObject GetAndroidJavaObject()
        {
            return _this;
        }
    }

    public class SamplerUnitImpl : SamplerUnit
    {
        private readonly AndroidJavaObject _this;

        public event Action<int> SampleStarted;
        public event Action<int> SampleStopped;

        /// <summary>
        /// The Java sampler is supplied here, not created here, and no listener is set;
        /// Listener.Attach does that.
        /// </summary>
        public SamplerUnitImpl(AndroidJavaObject samplerUnit)
        {
            _this = samplerUnit;
        }

        public void Load(SamplePathHolder samplePathHolder)
        {
            _this.Call("load", samplePathHolder.GetAndroidJavaObject());
        }

        public void PlaySample(int sampleIndex)
        {
            _this.Call("playSample", sampleIndex);
        }

        public void StopSample(int sampleIndex)
        {
            _this.Call("stopSample", sampleIndex);
        }

        public float GetDuration(int sampleIndex)
        {
            // The float that Java returns is passed back unchanged, and nothing is cached between
            // calls.
            return _this.Call<float>("getDuration", sampleIndex);
        }

        public class Listener : AndroidJavaProxy
        {
            private SamplerUnitImpl _samplerUnit;

            public Listener() : base(AudioMgaeAndroidConst.JavaPackageName + ".SamplerUnit$Listener")
            {
            }

            /// <summary>
            /// The target must be stored before setListener: a callback that arrives right after
            /// registration reads _samplerUnit, which would otherwise still be null.
            /// </summary>
            public void Attach(SamplerUnitImpl samplerUnit)
            {
                _samplerUnit = samplerUnit;
                samplerUnit._this.Call("setListener", this);
            }

            // Called by the Java side, by name.
            private void onSampleStarted(int sampleIndex)
            {
                // Because the proxy is nested, it may raise the outer instance's event directly;
                // if there are no subscribers, the index is dropped.
                _samplerUnit.SampleStarted?.Invoke(sampleIndex);
            }

            private void onSampleStopped(int sampleIndex)
            {
                _samplerUnit.SampleStopped?.Invoke(sampleIndex);
            }
        }
    }
}
