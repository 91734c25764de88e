/*
 * Persists each rating value as its own text file under Unity's persistent data path. Numbers are
 * written and parsed with the invariant culture, so they round-trip whatever the device locale.
 * Every read falls back to a default (0, false, null or an empty list) when the file is missing or
 * does not parse. Clear methods delete the file, which makes the next read return that default.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace DrumsScripts.Rating
{
    public class RatingStorageFile : RatingStorage
    {
        /// <summary>
        /// These paths are built once, when the type is first used, from
        /// Application.persistentDataPath.
        /// </summary>
        private static readonly string SongFinnishedTimesDataPath = Application.persistentDataPath + "/song_finished_times";
        private static readonly string RatingDisplayTimesDataPath = Application.persistentDataPath + "/rating_display_times";
        private static readonly string AppRatedDataPath = Application.persistentDataPath + "/app_rated";
        private static readonly string AppVersionLastOpenDataPath = Application.persistentDataPath + "/app_version_last_open";
        private static readonly string AppOpenedTimesDataPath = Application.persistentDataPath + "/app_opened_times";
        
        public RatingStorageFile()
        {
        }

        public int ReadSongFinishedTimes()
        {
            if (!File.Exists(SongFinnishedTimesDataPath)) return 0;

            int songFinishedTimes;
            // A corrupted or empty file yields 0 instead of an exception, so the counter restarts
            // rather than failing the caller.
            return int.TryParse(File.ReadAllText(SongFinnishedTimesDataPath), NumberStyles.Integer, CultureInfo.InvariantCulture, out songFinishedTimes)
                ? songFinishedTimes
                : 0;
        }

        public void WriteSongFinishedTimes(int songFinnishTimes)
        {
            File.WriteAllText(SongFinnishedTimesDataPath, songFinnishTimes.ToString(CultureInfo.InvariantCulture));
        }

        public void ClearSongFinishedTimes()
        {
            if (File.Exists(SongFinnishedTimesDataPath)) File.Delete(SongFinnishedTimesDataPath);
        }

        public int ReadRatingDisplayTimes()
        {
            if (!File.Exists(RatingDisplayTimesDataPath)) return 0;

            int ratingDisplayTimes;
            return int.TryParse(File.ReadAllText(RatingDisplayTimesDataPath), NumberStyles.Integer, CultureInfo.InvariantCulture, out ratingDisplayTimes)
                ? ratingDisplayTimes
                : 0;
        }

        public void WriteRatingDisplayedTimes(int ratingDisplayTimes)
        {
            File.WriteAllText(RatingDisplayTimesDataPath, ratingDisplayTimes.ToString(CultureInfo.InvariantCulture));
        }

        public void ClearRatingDisplayedTimes()
        {
            if (File.Exists(RatingDisplayTimesDataPath)) File.Delete(RatingDisplayTimesDataPath);
        }

        public string ReadLastLaunchAppVersion()
        {
            if (!File.Exists(AppVersionLastOpenDataPath)) return null;

            return File.ReadAllText(AppVersionLastOpenDataPath);
        }

        public void WriteLastLaunchAppVersion(string lastLaunchAppVersion)
        {
            // A null version is stored as an empty file, which a later read returns as an empty
            // string, not null.
            File.WriteAllText(AppVersionLastOpenDataPath, lastLaunchAppVersion ?? string.Empty);
        }

        public bool AppAlreadyRated()
        {
            if (!File.Exists(AppRatedDataPath)) return false;

            bool appRated;
            // bool.TryParse accepts "True" in any letter case; any other content, including an
            // unparsable file, reads as not rated.
            return bool.TryParse(File.ReadAllText(AppRatedDataPath), out appRated) && appRated;
        }

        public void WriteAppRated()
        {
            File.WriteAllText(AppRatedDataPath, bool.TrueString);
        }

        public void ClearAppRated()
        {
            if (File.Exists(AppRatedDataPath)) File.Delete(AppRatedDataPath);
        }

        public List<long> ReadAppOpenedTimes()
        {
            if (!File.Exists(AppOpenedTimesDataPath)) return new List<long>();

            var appOpenedTimes = new List<long>();
            // One timestamp per line; lines that fail to parse are skipped, so the rest of the
            // history is kept.
            foreach (var line in File.ReadAllLines(AppOpenedTimesDataPath))
            {
                long time;
                if (long.TryParse(line, NumberStyles.Integer, CultureInfo.InvariantCulture, out time)) appOpenedTimes.Add(time);
            }
            return appOpenedTimes;
        }

        public void WriteAppOpenedTimes(List<long> appOpenedTimes)
        {
            var lines = (appOpenedTimes ?? new List<long>()).ConvertAll(time => time.ToString(CultureInfo.InvariantCulture));
            // WriteAllLines replaces the whole file, so the stored history is exactly the list
            // passed in.
            File.WriteAllLines(AppOpenedTimesDataPath, lines.ToArray());
        }
    }
}
