/*
 * Persists one subscription A/B test result as a flat JSON object of five string fields, in a file
 * under Application.persistentDataPath. Saving overwrites the whole file. Loading returns null
 * whenever the file is missing, empty or not valid JSON, and the manager treats that as a test not
 * yet resolved.
 */
using System.Collections.Generic;
using System.IO;
using JetBrains.Annotations;
using Newtonsoft.Json;
using UnityEngine;

namespace DrumsScripts.SubscriptionAbTest
{
    public class SubscriptionAbTestRepositoryImpl : SubscriptionAbTestRepository
    {
        /// <summary>
        /// One fixed file, so only the latest saved result is kept.
        /// </summary>
        private static readonly string SubscriptionAbTestResultFilePath = Application.persistentDataPath + "/subscription-ab-test-result";

        private const string KeyVariation = "variation";
        private const string KeyTestKey = "testKey";
        private const string KeyTestId = "testId";
        private const string KeyUserGroupKey = "userGroupKey";
        private const string KeyEndPointVersion = "endPointVersion";

        [CanBeNull]
        public SubscriptionAbTestResult LoadSubscriptionAbTestResult()
        {
            Dictionary<string, string> dictionary = Read();

            // Any non-empty dictionary is read as a complete result, using the same five keys that
            // Save writes.
            if (dictionary.Count > 0)
            {
                string variation = dictionary[KeyVariation];
                string testKey = dictionary[KeyTestKey];
                string testId = dictionary[KeyTestId];
                string userGroupKey = dictionary[KeyUserGroupKey];
                string endPointVersion = dictionary[KeyEndPointVersion];
                return new SubscriptionAbTestResultImpl(variation, testKey, testId, userGroupKey, endPointVersion);
            }

            return null;
        }

        public void SaveSubscriptionAbTestResult(SubscriptionAbTestResult result)
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>
            {
                [KeyVariation] = result.GetVariation(),
                [KeyTestKey] = result.GetTestKey(),
                [KeyTestId] = result.GetTestId(),
                [KeyUserGroupKey] = result.GetUserGroupKey(),
                [KeyEndPointVersion] = result.GetEndPointVersion()
            };
            Write(dictionary);
        }

        #region Dictionary Write / Read

        private static Dictionary<string, string> Read()
        {
            return Read(SubscriptionAbTestResultFilePath);
        }

        /// <summary>
        /// A missing file, a JSON null literal and malformed JSON all yield an empty dictionary.
        /// Only JsonException is caught, so file access errors still propagate.
        /// </summary>
        private static Dictionary<string, string> Read(string dataPath)
        {
            if (File.Exists(dataPath))
            {
                try
                {
                    string json = File.ReadAllText(dataPath);
                    Dictionary<string, string> dictionary = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
                    return dictionary ?? new Dictionary<string, string>();
                }
                catch (JsonException)
                {
                    return new Dictionary<string, string>();
                }
            }

            return new Dictionary<string, string>();
        }

        private static void Write(Dictionary<string, string> dictionary)
        {
            Write(SubscriptionAbTestResultFilePath, dictionary);
        }

        private static void Write(string dataPath, Dictionary<string, string> dictionary)
        {
            // WriteAllText creates or replaces the file, so each save discards the previous
            // result.
            File.WriteAllText(dataPath, JsonConvert.SerializeObject(dictionary));
        }

        #endregion
    }
}
