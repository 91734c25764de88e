/*
 * Whether a placement is on screen; this is what the banner callback receives.
 */
namespace BRAROTIA.Ads 
{
	public enum PlacementDisplayState
	{
		NotDisplayed,
		Displayed
	}
}
