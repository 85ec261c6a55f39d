// Stand-in for the analytics service: events are accepted and go nowhere.
namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName) => AnalyticsResult.Ok;
    }
}
