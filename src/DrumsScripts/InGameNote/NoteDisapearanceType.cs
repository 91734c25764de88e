/*
 * Outcome tag for a removed note: Bad is 0, Good is 1.
 */
namespace DrumsScripts.InGameNote
{
    public enum NoteDisapearanceType
    {
        Bad     = 0,
        Good    = 1
    }
}
