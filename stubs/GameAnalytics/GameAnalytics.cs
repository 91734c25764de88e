// Stand-in for the GameAnalytics Unity SDK (GameAnalyticsSDK.GameAnalytics): Initialize only marks the SDK as started.
namespace GameAnalyticsSDK
{
    public class GameAnalytics
    {
        public static bool Initialized { get; private set; }

        public static void Initialize() => Initialized = true;
    }
}
