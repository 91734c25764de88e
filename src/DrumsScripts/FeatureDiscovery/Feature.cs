/*
 * Features tracked for discovery, explicitly numbered 0 to 3.
 */
namespace DrumsScripts.FeatureDiscovery
{
    public enum Feature
    {
        CataloguePlayMusic = 0,
        FinishTutoLesson = 1,
        DifficultySelection = 2,
        ImportMusic = 3
    }
}
