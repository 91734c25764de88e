/*
 * Outcome of showing or hiding a placement; failure is the zero value.
 */
namespace BRAROTIA.Ads 
{
	public enum PlacementShowHideResult
	{
		ShowHideFailed,
		ShowHideSucceeded
	}
}
