// Plug-in stand-in: the analytics services the game reports to (Google Analytics, Adjust). No network: each hit is
// only logged.
using UnityEngine;

public static class AnalyticsService
{
    public static void Send(string service, string hit)
    {
        Debug.Log("[" + service + "] " + hit);
    }
}
