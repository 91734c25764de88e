/*
 * Keeps the stored variation container both in memory and in one file under persistentDataPath.
 * The constructor reads the file once, binding only VariationStorageContainer, and leaves the
 * cached value null when no file exists. SaveVariation replaces the cache and rewrites the file.
 * GetVariation returns the cache without reading from disk.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

namespace DrumsScripts.OnBoarding
{
    public class OnBoardingVariationStoragePersistent : OnBoardingVariationStorage
    {
        private static readonly string VariationStorageDataPath = Application.persistentDataPath + "/variation-storage";
        private VariationStorageContainer _variationStorageContainer;

        public OnBoardingVariationStoragePersistent()
        {
            if (!File.Exists(VariationStorageDataPath))
            {
                // Until SaveVariation is called, GetVariation returns null, and callers must
                // handle that.
                _variationStorageContainer = null;
                return;
            }

            using (FileStream fileStream = File.OpenRead(VariationStorageDataPath))
            {
                var binaryFormatter = new BinaryFormatter { Binder = new SingleTypeSerializationBinder(typeof(VariationStorageContainer)) };
                _variationStorageContainer = (VariationStorageContainer) binaryFormatter.Deserialize(fileStream);
            }
        }

        public void SaveVariation(VariationStorageContainer variation)
        {
            // The cache is updated before the write, so if the write throws, the in-memory value
            // has still changed.
            _variationStorageContainer = variation;
            using (FileStream fileStream = File.Create(VariationStorageDataPath))
            {
                var binaryFormatter = new BinaryFormatter();
                binaryFormatter.Serialize(fileStream, variation);
            }
        }

        public VariationStorageContainer GetVariation()
        {
            return _variationStorageContainer;
        }
    }
}
