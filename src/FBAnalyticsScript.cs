using UnityEngine;

/// <summary>
/// Analytics events. No analytics service is reached here: each event is written to the log.
/// </summary>
public static class FBAnalyticsScript
{
    public static void SendChangeCigsLog(float value)
    {
        Debug.Log("Analytics: cigs " + value);
    }

    public static void SendChangeMatchesLog(float value)
    {
        Debug.Log("Analytics: matches " + value);
    }
}
