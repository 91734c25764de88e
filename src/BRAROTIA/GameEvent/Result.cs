/*
 * Outcome of an HTTP query. Only one of ResponseString and ErrorString is set, chosen by
 * IsSuccess; the other stays null.
 */
namespace BRAROTIA.GameEvent
{
    public class Result
    {
        public readonly string ResponseString;
        public readonly string ErrorString;
        public readonly bool IsSuccess;

        public Result(bool isSuccess, string resultString)
        {
            IsSuccess = isSuccess;
            
            if (IsSuccess)
            {
                ResponseString = resultString;
            }
            else
            {
                ErrorString = resultString;
            }
        }
    }
}
