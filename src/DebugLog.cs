using UnityEngine;

/// <summary>
/// Debug log with a colour or a channel tag (used through <c>using static DebugLog;</c> too).
/// </summary>
public static class DebugLog
{
    /// <summary>Colours and channels a line can be tagged with.</summary>
    public enum LogColors
    {
        Teal,
        cyan,
        yellow,
        endless,
        outgame,
        setting,
    }

    public static void Log(string message)
    {
        Debug.Log(message);
    }

    public static void Log(string message, LogColors color)
    {
        Debug.Log("[" + color + "] " + message);
    }

    public static void LogWarning(string message)
    {
        Debug.LogWarning(message);
    }
}
