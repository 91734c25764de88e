/*
 * Placement name for rewarded video ads.
 */
namespace DrumsScripts.Reward
{
    public static class RewardConst
    {
        public const string PlacementName = "DrumsBrarotiaRewardVideoPlacement";
    }
}
