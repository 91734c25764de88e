/*
 * Tracks finished songs, app opens stamped in seconds and a rated flag, and offers the rating
 * prompt.
 */
namespace DrumsScripts.Rating
{
    public interface RatingManager
    {
        void TrackPerformanceFinished();

        bool ShouldDisplayRatingIfAppropriate();

        void DisplayRating();

        void TrackOpenApp(long timeInSeconds);

        void TrackAppHasBeenRated();

        void LaunchRequestRatingFlow();
    }
}
