/*
 * Persists one count of shown in-house ads as plain integer text in the app's persistent data
 * folder, reading back 0 when the file is missing or does not parse.
 */
using System.Globalization;
using System.IO;
using JetBrains.Annotations;
using UnityEngine;

namespace DrumsScripts.InHouseAds
{
    public class InHouseAdsStorageFile : InHouseAdsStorage
    {
        private static readonly string InHouseNumberOfAdsShownDataPath =
            Application.persistentDataPath + "/in-house-number-of-ads-shown";

        public int ReadNumberOfAdsShown()
        {
            return ReadNumberOfAdsShown(InHouseNumberOfAdsShownDataPath);
        }

        public void WriteNumberOfAdsShown(int numberOfAdsShown)
        {
            WriteNumberOfAdsShown(InHouseNumberOfAdsShownDataPath, numberOfAdsShown);
        }

        private static int ReadNumberOfAdsShown([NotNull] string dataPath)
        {
            if (!File.Exists(dataPath)) return 0;

            int numberOfAdsShown;
            // Invariant culture on both read and write keeps the format locale independent; for
            // example the text "12" reads as 12 and "abc" as 0.
            return int.TryParse(File.ReadAllText(dataPath), NumberStyles.Integer, CultureInfo.InvariantCulture,
                out numberOfAdsShown)
                ? numberOfAdsShown
                : 0;
        }

        private static void WriteNumberOfAdsShown([NotNull] string dataPath, int numberOfAdsShown)
        {
            // Each write replaces the whole file.
            File.WriteAllText(dataPath, numberOfAdsShown.ToString(CultureInfo.InvariantCulture));
        }
    }
}
