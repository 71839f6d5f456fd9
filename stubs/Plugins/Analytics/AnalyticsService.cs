// Plug-in stand-in: the analytics services the game reports to (Google Analytics, Adjust). No network: each hit is
// logged and kept, so the host and tests can see what was sent.
using System.Collections.Generic;
using UnityEngine;

public static class AnalyticsService
{
    private static readonly List<string> s_Hits = new List<string>();

    public static IList<string> Hits
    {
        get { return s_Hits.AsReadOnly(); }
    }

    public static void Send(string service, string hit)
    {
        s_Hits.Add(service + ": " + hit);
        Debug.Log("[" + service + "] " + hit);
    }

    public static void Clear()
    {
        s_Hits.Clear();
    }
}
