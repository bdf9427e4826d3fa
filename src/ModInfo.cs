/// <summary>
/// Constant mod metadata definitions.
/// </summary>
internal static class ModInfo
{
    /// <summary>
    /// Globally unique identifier for the plugin.
    /// </summary>
    internal const string PLUGIN_GUID = "com.weldara.hospitalfix";

    /// <summary>
    /// Human-readable plugin name.
    /// </summary>
    internal const string PLUGIN_NAME = "Hospital Fix";

    /// <summary>
    /// Plugin version string.
    /// </summary>
    internal const string PLUGIN_VERSION = "1.0.0";

    /// <summary>
    /// Assembly version string.
    /// </summary>
    internal const string ASSEMBLY_VERSION = "1.0.0";

    /// <summary>
    /// File version string.
    /// </summary>
    internal const string FILE_VERSION = "1.0.0";

    /// <summary>
    /// Informational version string.
    /// </summary>
    internal const string INFORMATIONAL_VERSION = "1.0.0";

    /// <summary>
    /// Harmony patch identifier.
    /// </summary>
    internal const string HARMONY_ID = "com.weldara.hospitalfix";

    /// <summary>
    /// Log message prefix.
    /// </summary>
    internal const string LOG_PREFIX = "Hospital Fix";

    /// <summary>
    /// Short display name for the mod.
    /// </summary>
    internal const string DISPLAY_NAME_SHORT = "Hospital Fix";

    /// <summary>
    /// Long display name for the mod.
    /// </summary>
    internal const string DISPLAY_NAME_LONG = "Hospital Fix";
}
