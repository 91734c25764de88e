/*
 * Persists three pieces of sync state for additional content as separate plain-text files under
 * Application.persistentDataPath: the current config version, the UTC time of the last successful
 * sync, and the app version at that sync. Every write replaces the whole file. Every read handles
 * a missing file by returning a default, so reads are valid before any write has happened.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace DrumsScripts.AdditionalContent
{
    public class AdditionalContentSynchronizerStorageImpl : AdditionalContentSynchronizerStorage
    {
        private static readonly string CurrentconfigVersionDataPath = Application.persistentDataPath + "/current_config_version";
        private static readonly string LastSucessfulSyncTimeDataPath = Application.persistentDataPath + "/last_successful_sync_time";
        private static readonly string LastSucessfulSyncAppVersionDataPath = Application.persistentDataPath + "/last_successful_app_version";

        public void WriteCurrentConfigVersion(string version)
        {
            WriteConfigVersion(version);
        }

        public string ReadCurrentConfigVersion()
        {
            return GetConfigVersion();
        }

        public void WriteLastSuccessfulSyncUtcTime(DateTime lastSuccessfulSyncTime)
        {
            // The "o" round-trip format keeps the DateTimeKind; for a UTC value the text ends with
            // "Z", which ReadLastSuccessfulSyncUtcTime reads back as a UTC DateTime.
            File.WriteAllText(LastSucessfulSyncTimeDataPath, lastSuccessfulSyncTime.ToString("o", CultureInfo.InvariantCulture));
        }

        public DateTime ReadLastSuccessfulSyncUtcTime()
        {
            // A missing file and text that fails to parse both yield the Unix epoch in UTC rather
            // than throwing.
            var epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            if (!File.Exists(LastSucessfulSyncTimeDataPath)) return epoch;
            DateTime lastSuccessfulSyncTime;
            return DateTime.TryParse(File.ReadAllText(LastSucessfulSyncTimeDataPath), CultureInfo.InvariantCulture,
                DateTimeStyles.RoundtripKind, out lastSuccessfulSyncTime) ? lastSuccessfulSyncTime : epoch;
        }

        public void WriteLastSuccessfulSyncAppVersion(string appVersion)
        {
            File.WriteAllText(LastSucessfulSyncAppVersionDataPath, appVersion);
        }

        public string ReadLastSuccessfulSyncAppVersion()
        {
            // A missing file gives string.Empty, as GetConfigVersion also does, so callers cannot
            // tell a missing file from one written with an empty string.
            if (!File.Exists(LastSucessfulSyncAppVersionDataPath)) return string.Empty;
            return File.ReadAllText(LastSucessfulSyncAppVersionDataPath);
        }

        private static string GetConfigVersion()
        {
            if (!File.Exists(CurrentconfigVersionDataPath)) return string.Empty;
            return File.ReadAllText(CurrentconfigVersionDataPath);
        }

        private static void WriteConfigVersion(string version)
        {
            File.WriteAllText(CurrentconfigVersionDataPath, version);
        }
    }
}
