// Stand-in for the GameAnalytics Unity SDK (GameAnalyticsSDK.GameAnalytics): Initialize does nothing.
namespace GameAnalyticsSDK
{
    public class GameAnalytics
    {
        public static void Initialize()
        {
        }
    }
}
