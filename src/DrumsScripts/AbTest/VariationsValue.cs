/*
 * Variation numbers are explicit, and the ints 2 and 3 match no named member.
 */
namespace DrumsScripts.AbTest
{
    public enum VariationsValue
    {
        Control = 0,
        VariationOnBoarding = 1,
        VariationSplashStore = 4
    }
}
