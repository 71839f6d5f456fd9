// Plug-in stand-in: the device's local notifications. Nothing is shown; the scheduled notifications are kept until
// they are cleared, so the host and tests can see the reminders the game set.
using System.Collections.Generic;
using UnityEngine;

public static class NotificationManager
{
    private static readonly List<Notification> s_Scheduled = new List<Notification>();

    public static IList<Notification> Scheduled
    {
        get { return s_Scheduled.AsReadOnly(); }
    }

    // NOTE: The device allows notifications; there is nothing to ask.
    public static void RequestAuthorization()
    {
    }

    public static void ClearAll()
    {
        s_Scheduled.Clear();
    }

    // NOTE: A notification replaces the one scheduled under the same id.
    public static void Schedule(Notification notification)
    {
        s_Scheduled.RemoveAll(n => n.Id == notification.Id);
        s_Scheduled.Add(notification);
        Debug.Log("Notification " + notification.Id + " scheduled for " + notification.Date + ": " + notification.Title + " - " + notification.Message);
    }
}
