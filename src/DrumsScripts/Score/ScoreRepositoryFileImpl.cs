/*
 * Persists best scores and perfect-note percentages as two JSON files under Unity's persistent
 * data folder, one file per dictionary of string keys to numbers. Reading yields an empty
 * dictionary when the file is missing, holds malformed JSON or holds a JSON null, so a first
 * launch starts with no bests. Writing replaces the whole file each time with the full dictionary
 * it is given.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace DrumsScripts.Score
{
    public class ScoreRepositoryFileImpl : ScoreRepository
    {
        /// <summary>
        /// Resolved once, when the class is first used, from Application.persistentDataPath.
        /// </summary>
        private static readonly string BestScoreDataPath =
            Application.persistentDataPath + "/best-score";

        private static readonly string PerfectNotesPercentsDataPath =
            Application.persistentDataPath + "/perfect-notes-percents";

        public Dictionary<string, int> ReadBestScores()
        {
            return ReadScores(BestScoreDataPath);
        }

        public void WriteBestScores(Dictionary<string, int> scores)
        {
            WriteScores(BestScoreDataPath, scores);
        }

        public Dictionary<string, float> ReadPerfectNotesPercents()
        {
            return ReadPerfectNotesPercents(PerfectNotesPercentsDataPath);
        }

        public void WritePerfectNotesPercents(Dictionary<string, float> percents)
        {
            WritePerfectNotesPercents(PerfectNotesPercentsDataPath, percents);
        }

        /// <summary>
        /// Only a missing file and JsonException are handled; other read errors, such as I/O
        /// failures, propagate to the caller.
        /// </summary>
        private static Dictionary<string, int> ReadScores(string dataPath)
        {
            if (!File.Exists(dataPath))
            {
                return new Dictionary<string, int>();
            }

            Dictionary<string, int> data;
            try
            {
                data = JsonConvert.DeserializeObject<Dictionary<string, int>>(File.ReadAllText(dataPath));
            }
            catch (JsonException)
            {
                data = null;
            }

            // DeserializeObject returns null for the text "null", so this covers that case as well
            // as the caught parse error.
            return data ?? new Dictionary<string, int>();
        }

        private static void WriteScores(string dataPath, Dictionary<string, int> scores)
        {
            File.WriteAllText(dataPath, JsonConvert.SerializeObject(scores));
        }
        
        /// <summary>
        /// Same flow as ReadScores, with float values.
        /// </summary>
        private static Dictionary<string, float> ReadPerfectNotesPercents(string dataPath)
        {
            if (!File.Exists(dataPath))
            {
                return new Dictionary<string, float>();
            }

            Dictionary<string, float> data;
            try
            {
                data = JsonConvert.DeserializeObject<Dictionary<string, float>>(File.ReadAllText(dataPath));
            }
            catch (JsonException)
            {
                data = null;
            }

            return data ?? new Dictionary<string, float>();
        }
        
        private static void WritePerfectNotesPercents(string dataPath, Dictionary<string, float> percents)
        {
            File.WriteAllText(dataPath, JsonConvert.SerializeObject(percents));
        }
    }
}
