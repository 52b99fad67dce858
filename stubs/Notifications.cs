// Stand-in for the phone's local notification service (the OS scheduler that the Platform layer's
// ClearAllNotifications speaks to); it cannot be had here. It only holds the pending
// notifications: Schedule adds one, CancelAll removes them all, Pending lists them.
using System.Collections.Generic;

/// <summary>A notification waiting to be shown.</summary>
public class LocalNotification
{
    public string title;
    public string text;
    /// <summary>Seconds from scheduling until it shows.</summary>
    public float delaySeconds;
    /// <summary>Seconds between repeats; 0 shows once.</summary>
    public float repeatSeconds;
}

public static class NotificationService
{
    static readonly List<LocalNotification> pending = new List<LocalNotification>();

    /// <summary>The notifications waiting to be shown, in the order they were scheduled.</summary>
    public static IReadOnlyList<LocalNotification> Pending => pending;

    public static void Schedule(string title, string text, float delaySeconds, float repeatSeconds = 0f) =>
        pending.Add(new LocalNotification { title = title, text = text, delaySeconds = delaySeconds, repeatSeconds = repeatSeconds });

    /// <summary>Cancels every pending notification, repeating ones included.</summary>
    public static void CancelAll() => pending.Clear();

    internal static void ResetState() => pending.Clear();
}
