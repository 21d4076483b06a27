using System.Collections.Generic;

namespace Velvovex
{
    /// <summary>
    /// A plugin of PluginsManager: gets the manager's PluginEvents.
    /// </summary>
    public abstract class IEventListener
    {
        public List<string> pluginKeys;

        public abstract void DrawContent();
        public abstract void HandleEvent(PluginEvent eventType, PluginsManager manager);
        public abstract void InitPluginKeys();
        public abstract bool UseSaveExternalData();
        public abstract bool SaveExternalData();
    }
}
