/*
 * Outcome of an audio load, carrying its LoadingStatus; only Ok is a success.
 */
namespace BRAROTIA.Audio
{
    public class LoadingResult
    {
        private readonly LoadingStatus _status;

        public LoadingResult(LoadingStatus status)
        {
            _status = status;
        }

        public static LoadingResult Ok()
        {
            return new LoadingResult(LoadingStatus.Ok);
        }

        public bool IsSuccess()
        {
            return _status == LoadingStatus.Ok;
        }
    }
}
