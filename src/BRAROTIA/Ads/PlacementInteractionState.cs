/*
 * How the user engaged with a placement, with None as the zero value.
 */
namespace BRAROTIA.Ads
{
	public enum PlacementInteractionState
	{
		None,
		Clicked,
		Rewarded,
	}
}
