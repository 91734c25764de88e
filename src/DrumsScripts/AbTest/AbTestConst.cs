/*
 * Holds one A/B test key as a const, so its value is compiled into every caller.
 */
namespace DrumsScripts.AbTest
{
    public struct AbTestConst
    {
        public const string OnBoardingAbTestKey = "carousel_0005";
    }
}
