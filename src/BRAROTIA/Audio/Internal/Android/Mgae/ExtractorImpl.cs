/*
 * Java extractor: makes the packaged (resource) and disk audio files of a request ready for the
 * engine, as a job whose status is polled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BRAROTIA.Audio.Internal.Android.Mgae
{
    /// <summary>
    /// Each instance creates its own Java Extractor when the field is initialised. Each method
    /// converts its arguments and wraps the Java result.
    /// </summary>
    public class ExtractorImpl : Extractor
    {
        private readonly AndroidJavaObject _this =
            new AndroidJavaObject(AudioMgaeAndroidConst.JavaPackageName + ".Extractor");

        /// <summary>
        /// Both lists become Java string arrays in their original order. A null list throws
        /// NullReferenceException at ToArray.
        /// </summary>
        public ExtractorRequest CreateRequestForSamplerFiles(List<String> resourcePaths, List<String> diskPaths)
        {
            return new ExtractorRequest(_this.Call<AndroidJavaObject>(
                "createRequestForSamplerFiles", resourcePaths.ToArray(), diskPaths.ToArray()));
        }

        public ExtractorRequest CreateRequestForSamplingSynthFiles(List<String> resourcePaths, List<String> diskPaths)
        {
            return new ExtractorRequest(_this.Call<AndroidJavaObject>(
                "createRequestForSamplingSynthFiles", resourcePaths.ToArray(), diskPaths.ToArray()));
        }

        /// <summary>
        /// Returns at once with a job. Progress is read later by polling GetStatus on the job.
        /// </summary>
        public ExtractorJob Extract(ExtractorRequest extractorRequest)
        {
            return new ExtractorJob(_this.Call<AndroidJavaObject>("extract", extractorRequest.GetAndroidJavaObject()));
        }

        /// <summary>
        /// Takes the same request object that Extract takes.
        /// </summary>
        public void RemoveUnusedFiles(ExtractorRequest extractorRequest)
        {
            _this.Call("removeUnusedFiles", extractorRequest.GetAndroidJavaObject());
        }
    }

    /// <summary>
    /// Holds the Java request object so it can be passed back to Extract and RemoveUnusedFiles.
    /// </summary>
    public class ExtractorRequest
    {
        private readonly AndroidJavaObject _this;

        public ExtractorRequest(AndroidJavaObject extractorRequest)
        {
            _this = extractorRequest;
        }

        public AndroidJavaObject GetAndroidJavaObject()
        {
            return _this;
        }
    }

    public class ExtractorJob
    {
        private readonly AndroidJavaObject _this;

        public ExtractorJob(AndroidJavaObject extractorJob)
        {
            _this = extractorJob;
        }

        public ExtractorStatus GetStatus()
        {
            // The Java int is cast to ExtractorStatus. An int with no named member still casts
            // without error.
            return (ExtractorStatus) _this.Call<int>("getStatus");
        }
    }
}
