/// <summary>
/// Description of the severity of error events sent by the SDK (Software Development Kit).
/// </summary>
namespace GameAnalyticsSDK
{
    public enum GAErrorSeverity
    { 
        /// <summary>
        /// As the zero value, an unset severity reads as Undefined.
        /// </summary>
        Undefined,
		Debug,
        Info,
        Warning,
		Error,
        Critical
    }
}
