/*
 * Keeps the seen-sheet ids in memory, loaded once from a JSON file at construction, and rewrites
 * the file on each save. Lists are copied both when handed out and when saved, so changing a
 * returned list has no effect until it is passed to SaveSeenSheets.
 */
using System.Collections.Generic;
using System.IO;
using DrumsScripts;
using JetBrains.Annotations;
using Newtonsoft.Json;
using UnityEngine;

namespace DrumsScripts.NewSheets
{
    public class SeenSheetLocalStorage : SeenSheetStorage
    {
        private List<string> _alreadySeenSheets;

        private static readonly string AlreadySeenSheetsDataPath =
            Application.persistentDataPath + "/seen-sheets";

        public SeenSheetLocalStorage()
        {
            _alreadySeenSheets = ReadSeenSheets(AlreadySeenSheetsDataPath);
        }

        public List<string> GetSeenSheets()
        {
            return new List<string>(_alreadySeenSheets);
        }

        public void SaveSeenSheets(List<string> seenSheetList)
        {
            _alreadySeenSheets = new List<string>(seenSheetList);
            WriteSeenSheets(AlreadySeenSheetsDataPath, seenSheetList);
        }

        [NotNull]
        private static List<string> ReadSeenSheets([NotNull] string dataPath)
        {
            // A missing file, a JSON null or malformed JSON each give an empty list; read errors
            // other than JsonException are not caught.
            if (!File.Exists(dataPath)) return new List<string>();

            try
            {
                return JsonConvert.DeserializeObject<List<string>>(File.ReadAllText(dataPath)) ?? new List<string>();
            }
            catch (JsonException)
            {
                return new List<string>();
            }
        }

        private static void WriteSeenSheets([NotNull] string dataPath, List<string> features)
        {
            File.WriteAllText(dataPath, JsonConvert.SerializeObject(features));
        }
    }
}
