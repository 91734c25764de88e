/*
 * Selects which of the two active packs a Play or Stop uses.
 */
namespace DrumsScripts.Sample
{
    public enum SampleManagerPlayOption
    {
        FreeStylePack,
        InGamePack,
    }
}
