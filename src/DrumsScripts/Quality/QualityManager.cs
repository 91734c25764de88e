/*
 * Holds the active graphics quality and raises QualityChangedEvent for listeners.
 */
namespace DrumsScripts.Quality
{
    public interface QualityManager
    {
        event OnQualityChanged QualityChangedEvent;

        Quality GetQuality();

        void SetQuality(Quality quality);
    }
}
