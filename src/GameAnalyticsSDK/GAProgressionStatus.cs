/// <summary>
/// Description of all progression statuses sent by the SDK (Software Development Kit).
/// </summary>
 namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus
    { 
        /// <summary>
        /// Zero value; the real statuses are Start, Complete and Fail.
        /// </summary>
        Undefined,
		Start,
        Complete,
		Fail
    }
}
