/*
 * Two-way verdict on a player action: good or bad.
 */
namespace DrumsScripts.Performance
{
    public enum PerformanceAction
    {
        Bad,
        Good
    }
}
