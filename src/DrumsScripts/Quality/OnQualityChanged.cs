/*
 * Carries no value, so a handler must query the current quality itself.
 */
namespace DrumsScripts.Quality
{
    public delegate void OnQualityChanged();
}
