/*
 * A plugin for PluginsManager that, on the first PM_START it receives, adds an AdBuddizManager
 * child object to the manager; later starts and all other events do nothing. It has no plugin
 * keys, saves no external data and draws nothing.
 */
using System.Collections.Generic;

public class AdBuddizPM : Velvovex.IEventListener
{
    private bool inited = false;

    /*******************************LOGIC PART*******************************/
    #region v2.0 LOGIC_PART

    public override void DrawContent()
    {
    }

    public override void HandleEvent(PluginEvent eventType, PluginsManager manager)
    {
        switch (eventType)
        {
            // The manager that receives the SDK's messages is added on the first start.
            case PluginEvent.PM_START:
                // A resume after a pause sends PM_START again, and this per-instance flag keeps
                // that from adding a second manager object.
                if (inited) return;
                inited = true;
                PluginsManager.Instance.AddCustomManager<AdBuddizManager>();
                break;

            default: break;
        }
    }

    #endregion

    /*************************PLUGIN MANAGER SETTINGS************************/
    #region v2.0 PLUGIN_MANAGER_SETTINGS

    public override void InitPluginKeys()
    {
        pluginKeys = new List<string>();
    }

    public override bool UseSaveExternalData()
    {
        return false;
    }

    public override bool SaveExternalData()
    {
        return false;
    }

    #endregion
}
