/// <summary>
/// The events a PluginsManager can send to each of its plugins.
/// </summary>
public enum PluginEvent
{
    PM_DRAW_CONTENT,
    PM_ONENABLE,
    PM_START,
    PM_STOP
}
