/*
 * Persists discovered features to a text file under Unity's persistent data path, one integer
 * Feature value per line. Reading returns an empty list when the file is absent and skips lines
 * that do not parse to a defined Feature. Writing replaces the whole file with the given list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace DrumsScripts.FeatureDiscovery
{
    public class FeatureDiscoveryStorageFile : FeatureDiscoveryStorage
    {
        private static readonly string FeatureDiscoveredDataPath = 
            Application.persistentDataPath + "/features-discovered";
    
        public FeatureDiscoveryStorageFile()
        {   
        }
    
        public List<Feature> ReadFeaturesDiscovered()
        {
            return ReadFeaturesDiscovered(FeatureDiscoveredDataPath);
        }

        public void WriteFeaturesDiscovered(List<Feature> featuresDiscovered)
        {
            WriteFeaturesDiscovered(FeatureDiscoveredDataPath, featuresDiscovered);
        }
    
        private static List<Feature> ReadFeaturesDiscovered(string dataPath)
        {
            var features = new List<Feature>();

            if (!File.Exists(dataPath))
            {
                return features;
            }
        
            foreach (var line in File.ReadAllLines(dataPath))
            {
                int value;
                // Whitespace around a number is trimmed first. A blank line, text such as "abc",
                // or a number with no Feature member is dropped silently.
                if (int.TryParse(line.Trim(), out value) && Enum.IsDefined(typeof(Feature), value))
                {
                    features.Add((Feature) value);
                }
            }

            return features;
        }
    
        private static void WriteFeaturesDiscovered(string dataPath, List<Feature> features)
        {
            var lines = new List<string>();
            foreach (var feature in features)
            {
                lines.Add(((int) feature).ToString());
            }

            // WriteAllLines overwrites any existing file, so the list passed in must be the
            // complete set.
            File.WriteAllLines(dataPath, lines.ToArray());
        }
    }
}
