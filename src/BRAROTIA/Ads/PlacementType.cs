/*
 * The three ad formats a placement can have.
 */
namespace BRAROTIA.Ads
{
	public enum PlacementType
	{
		Interstitial,
		RewardVideo,
		Banner
	}
}
