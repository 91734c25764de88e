/*
 * Two graphics levels; views pair each level with its own background toggle.
 */
namespace DrumsScripts.Quality
{
    public enum Quality
    {
        Low,
        High
    }
}
