/*
 * Picks and applies a graphics quality level. The constructor reads the stored choice, or falls
 * back to a default based on the runtime and, on Android, on device memory, and applies it at
 * once. Applying sets the target frame rate and a Unity quality level index chosen per runtime.
 * SetQuality stores the new choice in the repository, applies it and raises QualityChangedEvent.
 * The NotSupported runtime throws during construction.
 */
using System;
using DrumsScripts.Common;
using DrumsScripts.Devices;
using UnityEngine;

namespace DrumsScripts.Quality
{
    public class QualityManagerImpl : QualityManager
    {
        /// <summary>
        /// Indices into the project's ordered Unity quality levels; each app quality maps to one of
        /// them per runtime.
        /// </summary>
        private const int IndexUnityQualityVeryLow = 0;
        private const int IndexUnityQualityLow = 1;
        private const int IndexUnityQualityMedium = 2;

        private readonly RuntimeType _runtimeType;
        private readonly QualityRepository _qualityRepository;

        private Quality _quality;

        public QualityManagerImpl(RuntimeType runtimeType, QualityRepository qualityRepository)
        {
            Precondition.CheckNotNull(runtimeType);
            Precondition.CheckNotNull(qualityRepository);

            _runtimeType = runtimeType;
            _qualityRepository = qualityRepository;

            Quality? readQuality = _qualityRepository.GetQuality();

            if (!readQuality.HasValue)
            {
                _quality = ComputeDefaultQuality();
            }
            else
            {
                _quality = readQuality.Value;
            }

            // Applied in the constructor, so building the manager already changes the frame rate
            // and the quality settings.
            ApplyQuality(_quality, _runtimeType);
        }

        public event OnQualityChanged QualityChangedEvent;

        public Quality GetQuality()
        {
            return _quality;
        }

        public void SetQuality(Quality quality)
        {
            // Setting the current value again does nothing and raises no event.
            if (quality == _quality)
            {
                return;
            }

            // Stored before it is applied, so the choice is read back the next time a manager is
            // built.
            _qualityRepository.SetQuality(quality);
            _quality = quality;
            ApplyQuality(_quality, _runtimeType);

            if (QualityChangedEvent != null)
            {
                QualityChangedEvent.Invoke();
            }
        }

        private static void ApplyQuality(Quality quality, RuntimeType runtimeType)
        {
            // High targets 60 frames per second; every other quality targets 50.
            if (quality == Quality.High)
            {
                Application.targetFrameRate = 60;
            }
            else
            {            
                Application.targetFrameRate = 50;
            }

            int unityQualityIndex = GetUnityQualityIndex(quality, runtimeType);
            UnityEngine.QualitySettings.SetQualityLevel(unityQualityIndex);
        }

        private static int GetUnityQualityIndex(Quality quality, RuntimeType runtimeType)
        {
            // Android uses one step lower than iOS and the editor: High gives index 1 on Android
            // and 2 elsewhere, and Low gives 0 on Android and 1 elsewhere.
            switch (runtimeType)
            {
                case RuntimeType.Android:
                    switch (quality)
                    {
                        case Quality.Low:
                            return IndexUnityQualityVeryLow;
                        case Quality.High:
                            return IndexUnityQualityLow;
                        default:
                            throw new ArgumentOutOfRangeException("quality", quality, null);
                    }
                case RuntimeType.Ios:
                case RuntimeType.Editor:
                    switch (quality)
                    {
                        case Quality.Low:
                            return IndexUnityQualityLow;
                        case Quality.High:
                            return IndexUnityQualityMedium;
                        default:
                            throw new ArgumentOutOfRangeException("quality", quality, null);
                    }
                case RuntimeType.NotSupported:
                    throw new ArgumentOutOfRangeException("runtimeType", runtimeType, null);
                default:
                    throw new ArgumentOutOfRangeException("runtimeType", runtimeType, null);
            }
        }

        private Quality ComputeDefaultQuality()
        {
            switch (_runtimeType)
            {                
                case RuntimeType.Android:
                    return ComputeDefaultQualityAndroid();
                case RuntimeType.Ios:
                    return Quality.High;
                case RuntimeType.Editor:
                    return Quality.High;
                case RuntimeType.NotSupported:
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private static Quality ComputeDefaultQualityAndroid()
        {
            // Android falls back to Low when system memory is under 1000 MB or graphics memory is
            // at most 256 MB: 2048 and 512 give High, while 3072 and 256 give Low.
            if (UnityEngine.SystemInfo.systemMemorySize < 1000 ||
                UnityEngine.SystemInfo.graphicsMemorySize <= 256)
            {
                return Quality.Low;
            }

            return Quality.High;
        }
    }
}
