/// <summary>
/// Description of all available genders.
/// </summary>
namespace GameAnalyticsSDK
{
	public enum GAGender
    {
        /// <summary>
        /// As the zero value, an unset gender reads as Undefined.
        /// </summary>
        Undefined,
        male,
        female
    }
}
