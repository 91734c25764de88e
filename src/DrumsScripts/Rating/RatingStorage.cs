/*
 * Persistent state behind the rating prompt: song-finish and prompt-display counts, the last
 * launched app version, a rated flag and a list of app-open timestamps. The counts and the flag
 * each have a matching Clear call.
 */
using System;
using System.Collections.Generic;

namespace DrumsScripts.Rating
{
    public interface RatingStorage
    {
        int ReadSongFinishedTimes();

        void WriteSongFinishedTimes(int songFinishTimes);

        void ClearSongFinishedTimes();

        int ReadRatingDisplayTimes();

        void WriteRatingDisplayedTimes(int ratingDisplayTimes);

        void ClearRatingDisplayedTimes();

        String ReadLastLaunchAppVersion();

        void WriteLastLaunchAppVersion(String lastLaunchAppVersion);

        /// <summary>
        /// Query only; WriteAppRated sets the flag and ClearAppRated resets it.
        /// </summary>
        bool AppAlreadyRated();

        void WriteAppRated();

        void ClearAppRated();

        List<long> ReadAppOpenedTimes();

        void WriteAppOpenedTimes(List<long> appOpenedTimes);
    }
}
