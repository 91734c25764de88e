/// <summary>
/// Description of all resource flow types.
/// </summary>
namespace GameAnalyticsSDK
{
    public enum GAResourceFlowType
    { 
        /// <summary>
        /// Zero value; Source and Sink are the meaningful flow types.
        /// </summary>
        Undefined,
		Source,
        Sink
    }
}
