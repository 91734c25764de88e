/*
 * Keeps A/B test key-to-variation pairs in a dictionary mirrored to a binary file in the app's
 * persistent data folder, loaded once in the constructor and rewritten in full after every save.
 * During construction a pair found in a separate variation file is merged in and that file is
 * deleted. The stored pairs can be read back one key at a time or as a JSON array string.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DrumsScripts.OnBoarding;
using UnityEngine;

namespace DrumsScripts.AbTest
{
    /// <summary>
    /// Persistent AbTest storage.
    /// </summary>
    public class AbTestStoragePersistent : AbTestStorage
    {
        private static readonly string VariationStorageDataPath = Application.persistentDataPath + "/variation-storage";
        private static readonly string AbTestStorageDataPath = Application.persistentDataPath + "/ab-test-storage";
        /// <summary>
        /// Holds the variation name for each test key; exactly one of the two constructor branches
        /// sets it, depending on whether the storage file exists.
        /// </summary>
        private readonly Dictionary<string, string> _abTestValue;

        public AbTestStoragePersistent()
        {
            // If file doesnt exist, create
            if (!File.Exists(AbTestStorageDataPath))
            {
                _abTestValue = new Dictionary<string, string>();
            }

            // If file exist, read & load
            if (File.Exists(AbTestStorageDataPath))
            {
                using (FileStream stream = File.OpenRead(AbTestStorageDataPath))
                {
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = 
                        new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            
                    _abTestValue = (Dictionary<string, string>)formatter.Deserialize(stream);
                }
            }

            // The variation file holds a single container, and its pair overwrites any entry with
            // the same key. The file is then removed and the merged dictionary saved, so this
            // merge runs only once.
            if (File.Exists(VariationStorageDataPath))
            {
                using (FileStream stream = File.OpenRead(VariationStorageDataPath))
                {
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = 
                        new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            
                    VariationStorageContainer variationStorageContainer = (VariationStorageContainer)formatter.Deserialize(stream);
                    _abTestValue[variationStorageContainer.AbTestKey] = variationStorageContainer.SelectedVariation;
                }
                File.Delete(VariationStorageDataPath);
                SaveData();
            }
            
        }

        public string GetAbTestValueForKey(string key)
        {
            // Returns null rather than throwing when the key was never saved.
            return !_abTestValue.ContainsKey(key) ? null : _abTestValue[key];
        }

        public void SaveAbTestData(string key, string data)
        {
            _abTestValue[key] = data;
            SaveData();
        }

        public string GetAbTestDataAsJson()
        {
            // An empty store yields null, not an empty array.
            if (_abTestValue.Count == 0) return null;
            
            // Builds the array by hand, with the separator added only between entries: the pairs
            // a→control and b→x give [{"abtest_key":"a", "variation": "control"},
            // {"abtest_key":"b", "variation": "x"}].
            string jsonRequest = "[";
            for (int i = 0, size = _abTestValue.Count; i < size; i++)
            {
                KeyValuePair<string, string> entryValue = _abTestValue.ElementAt(i);
                jsonRequest += "{\"abtest_key\":\"" + entryValue.Key + "\", \"variation\": \"" + entryValue.Value + "\"}";
                if (i < size - 1)
                {
                    jsonRequest += ", ";
                }
            }
            
            jsonRequest += "]";
            return jsonRequest;
        }

        private void SaveData()
        {
            // File.Create truncates any existing file, so each save writes the whole dictionary
            // instead of appending to it.
            using (FileStream stream = File.Create(AbTestStorageDataPath))
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = 
                    new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            
                formatter.Serialize(stream, _abTestValue);
            }
        }
    }
}
