/*
 * Requests the weekly featured track and calls back with no result argument.
 */
using System;

namespace DrumsScripts.Config
{
    public interface WeeklyFeaturedTrackManager
    {
        void RequestWeeklyFeaturedTrack(Action callback);
    }
}
