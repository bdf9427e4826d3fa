using System.Runtime.InteropServices;
using BepInEx.Logging;

/// <summary>
/// Centralized logging utility routing messages through a mod-specific ManualLogSource.
/// </summary>
internal static class ModLog
{
    /// <summary>
    /// BepInEx logger for the plugin.
    /// </summary>
    private static ManualLogSource? _bepInExLogger;

    /// <summary>
    /// Gets or sets the log message prefix.
    /// </summary>
    public static string LogPrefix { get; set; }

    /// <summary>
    /// Initializes the logging utility by setting up the BepInEx log source.
    /// </summary>
    public static void Init()
    {
        // Runs once per plugin load; the null-coalescing assignment keeps a second call from
        // creating a duplicate log source. A null prefix becomes an empty source name.
        _bepInExLogger ??= BepInEx.Logging.Logger.CreateLogSource(LogPrefix ?? "");
    }

    /// <summary>
    /// Logs an informational message to BepInEx.
    /// </summary>
    /// <param name="message">The message to log.</param>
    /// <param name="tag">Optional tag to include in the log message for categorization.</param>
    internal static void Info(string message, string tag = "")
    {
        // Init must run first; before it every logging method except Debug throws a
        // NullReferenceException through the null-forgiving access.
        _bepInExLogger!.LogInfo(FormatMessage(message, tag));
    }

    /// <summary>
    /// Logs a standard message to BepInEx.
    /// </summary>
    /// <param name="message">The message to log.</param>
    /// <param name="tag">Optional tag to include in the log message for categorization.</param>
    internal static void Log(string message, string tag = "")
    {
        // LogMessage writes at BepInEx's Message level, which is separate from Info, so console
        // filters treat the two differently.
        _bepInExLogger!.LogMessage(FormatMessage(message, tag));
    }

    /// <summary>
    /// Discards a debug message.
    /// </summary>
    /// <param name="message">The message to log.</param>
    /// <param name="tag">Optional tag to include in the log message for categorization.</param>
    internal static void Debug(string message, string tag = "")
    {
    }

    /// <summary>
    /// Logs a warning message to BepInEx.
    /// </summary>
    /// <param name="message">The message to log.</param>
    /// <param name="tag">Optional tag to include in the log message for categorization.</param>
    internal static void Warn(string message, string tag = "")
    {
        // Warnings go through the same tag formatting as every other level, so tagged lines read
        // alike across levels.
        _bepInExLogger!.LogWarning(FormatMessage(message, tag));
    }

    /// <summary>
    /// Logs an error message to BepInEx.
    /// </summary>
    /// <param name="message">The message to log.</param>
    /// <param name="tag">Optional tag to include in the log message for categorization.</param>
    internal static void Error(string message, string tag = "")
    {
        _bepInExLogger!.LogError(FormatMessage(message, tag));
    }

    /// <summary>
    /// Formats a log message with an optional tag prefix.
    /// </summary>
    /// <param name="message">The message to format.</param>
    /// <param name="tag">Optional tag to prepend to the message.</param>
    /// <returns>
    /// The formatted message, with the tag prepended in square brackets if provided.
    /// </returns>
    private static string FormatMessage(string message, string tag)
    {
        // A null or empty tag leaves the message unchanged; a tag "Load" turns "done" into "[Load]
        // done".
        return string.IsNullOrEmpty(tag) ? message : $"[{tag}] {message}";
    }
}
