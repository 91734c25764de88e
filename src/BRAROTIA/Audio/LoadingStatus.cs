/*
 * Audio load outcomes, with Ok first as the zero value.
 */
using BRAROTIA.Audio.Internal.Android.Mgae;

namespace BRAROTIA.Audio
{
    public enum LoadingStatus
    {
        Ok,
        NotEnoughSpace,
        AudioFormatNotSupported,
        AlreadyLoading,
        Failed
    }
}
