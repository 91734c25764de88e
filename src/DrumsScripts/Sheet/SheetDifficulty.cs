/*
 * Three difficulty levels, with Easy as the zero value.
 */
namespace DrumsScripts.Sheet
{
    public enum SheetDifficulty
    {
        Easy,
        Medium,
        Hard,
    }
}
