/*
 * Persists two onboarding flags, whether onboarding was completed and whether the fourth slide was
 * seen, each as a single bool serialized with BinaryFormatter into its own file under
 * Application.persistentDataPath. Each read returns false when its file does not exist, so a fresh
 * install reports both flags as unset. An existing file is deserialized through
 * SingleTypeSerializationBinder, which resolves only the expected type name and throws
 * SerializationException for any other. A single write call recreates both files, one after the
 * other.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

namespace DrumsScripts.OnBoarding
{
    public class OnBoardingStorageImpl : OnBoardingStorage
    {
        /// <summary>
        /// Both paths are built once, when the type is first initialized, and never change
        /// afterwards.
        /// </summary>
        private static readonly string OnBoardingCompletionDataPath = Application.persistentDataPath + "/onboarding-completion";
        private static readonly string OnBoardingSeen4thSlideDataPath = Application.persistentDataPath + "/onboarding-seen-4th-slide";

        public bool ReadOnBoardingCompletion()
        {
            // A missing file means the flag was never written, which is treated the same as false.
            if (!File.Exists(OnBoardingCompletionDataPath))
            {
                return false;
            }

            using (FileStream fileStream = File.OpenRead(OnBoardingCompletionDataPath))
            {
                // With this binder, a stream naming any type other than System.Boolean makes
                // Deserialize throw instead of returning, and the cast then unboxes the bool.
                var binaryFormatter = new BinaryFormatter { Binder = new SingleTypeSerializationBinder(typeof(bool)) };
                return (bool) binaryFormatter.Deserialize(fileStream);
            }
        }

        public bool ReadOnBoardingSeen4thSlide()
        {
            if (!File.Exists(OnBoardingSeen4thSlideDataPath))
            {
                return false;
            }

            using (FileStream fileStream = File.OpenRead(OnBoardingSeen4thSlideDataPath))
            {
                var binaryFormatter = new BinaryFormatter { Binder = new SingleTypeSerializationBinder(typeof(bool)) };
                return (bool) binaryFormatter.Deserialize(fileStream);
            }
        }

        /// <summary>
        /// The first argument goes to the fourth-slide file and the second to the completion file,
        /// so the parameter order is the reverse of the method name. File.Create truncates each
        /// file, so every call overwrites both flags. If the first write throws, the second file is
        /// not written.
        /// </summary>
        public void WriteOnBoardingCompletion(bool seen4thSlide, bool onboardingCompletion)
        {
            using (FileStream fileStream = File.Create(OnBoardingCompletionDataPath))
            {
                var binaryFormatter = new BinaryFormatter();
                binaryFormatter.Serialize(fileStream, onboardingCompletion);
            }

            using (FileStream fileStream = File.Create(OnBoardingSeen4thSlideDataPath))
            {
                var binaryFormatter = new BinaryFormatter();
                binaryFormatter.Serialize(fileStream, seen4thSlide);
            }
        }
    }

    /// <summary>
    /// Restricts deserialization to one type: every type name the formatter asks for must equal the
    /// allowed type's full name.
    /// </summary>
    internal sealed class SingleTypeSerializationBinder : SerializationBinder
    {
        private readonly Type _allowedType;

        public SingleTypeSerializationBinder(Type allowedType)
        {
            _allowedType = allowedType;
        }

        /// <summary>
        /// Only typeName is compared, and assemblyName is ignored. For typeof(bool), only
        /// "System.Boolean" is accepted, and anything else raises SerializationException.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            if (typeName == _allowedType.FullName)
            {
                return _allowedType;
            }

            throw new SerializationException("Unexpected type: " + typeName);
        }
    }
}
