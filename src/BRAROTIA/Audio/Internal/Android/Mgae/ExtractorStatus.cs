/*
 * Extraction job states with explicit values 0 to 2, InProgress first.
 */
namespace BRAROTIA.Audio.Internal.Android.Mgae
{
	public enum ExtractorStatus
    {
        InProgress = 0,
        Error = 1,
        Success = 2
    }
}
