// Stand-in for the phone's local notifications plug-in (a device that is not here): it keeps what
// is scheduled and cancelled for a run to read. EngineHost.Start empties both.
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotification
{
    public enum NotificationExecuteMode
    {
        ExactAndAllowWhileIdle
    }

    /// <summary>Pending notifications by id: delay in seconds, title, message.</summary>
    public static readonly Dictionary<int, (long delay, string title, string message)> Scheduled = new Dictionary<int, (long, string, string)>();

    /// <summary>Every id CancelNotification was called with, in order.</summary>
    public static readonly List<int> Cancelled = new List<int>();

    public static void SendNotification(int id, long delay, string title, string message, Color bgColor, bool sound, bool vibrate, bool lights, string bigIcon, NotificationExecuteMode executeMode)
    {
        Scheduled[id] = (delay, title, message);
    }

    public static void CancelNotification(int id)
    {
        Scheduled.Remove(id);
        Cancelled.Add(id);
    }
}
