// Stand-in for the GameAnalytics Unity SDK (namespace GameAnalyticsSDK). src/ only imports the
// namespace and calls nothing in it; this type makes the namespace exist.
namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
    }
}
