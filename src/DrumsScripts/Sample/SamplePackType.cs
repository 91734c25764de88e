/*
 * Access tiers for sample packs, mirroring SheetType's three values.
 */
namespace DrumsScripts.Sample
{
    public enum SamplePackType
    {
        Free,
        Rewarded,
        Vip,
    }
}
