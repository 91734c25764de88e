/*
 * Ids of the unlocked in-app products, kept as a JSON list in a file under Unity's persistent data
 * path. A missing file means nothing is unlocked.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace DrumsScripts.Store
{
    public class InAppStorage
    {
        private static readonly string UnlockedIaPsDataPath = Application.persistentDataPath + "/unlocked-iaps";

        public List<string> UnlockedIaPs { get; private set; }

        private InAppStorage(List<string> unlockedIaPs)
        {
            UnlockedIaPs = unlockedIaPs;
        }

        public static InAppStorage LoadFromFile()
        {
            if (!File.Exists(UnlockedIaPsDataPath))
            {
                return new InAppStorage(new List<string>());
            }

            var data = JsonConvert.DeserializeObject<List<string>>(File.ReadAllText(UnlockedIaPsDataPath));
            return new InAppStorage(data ?? new List<string>());
        }

        public void SaveToFile()
        {
            File.WriteAllText(UnlockedIaPsDataPath, JsonConvert.SerializeObject(UnlockedIaPs));
        }
    }
}
