// Stand-in for the analytics service behind GameAnalytics: events are printed instead of sent.
using UnityEngine;

public static class AnalyticsService
{
    public static void Track(string account, string eventName)
    {
        Debug.Log("[Analytics] " + account + " " + eventName);
    }
}
