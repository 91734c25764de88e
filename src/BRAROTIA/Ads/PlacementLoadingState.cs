/*
 * Load states of a placement, including failure, expiry and an uninitialised SDK.
 */
namespace BRAROTIA.Ads
{
	public enum PlacementLoadingState
	{
		NotLoaded,
		Failure,
		Expired,
		Loading,
		Loaded,
		SDKNotInitialized
	}
}
