/*
 * A plugin for PluginsManager that starts AdServer with the serialized server address and
 * application code on the first PM_START, and calls AdServer.Stop on every PM_STOP. InitPluginKeys
 * resets both settings to an empty address and code 0, so calling it after they are set clears
 * them.
 */
using System.Collections.Generic;
using UnityEngine;

public class AdServerPM : Velvovex.IEventListener
{
    [SerializeField]
    public string ServerAddress;

    [SerializeField]
    public int ApplicationCode;

    private bool started = false;


    /*******************************LOGIC PART*******************************/
    #region v2.0 LOGIC_PART

    public override void DrawContent()
    {
    }

    public override void HandleEvent(PluginEvent eventType, PluginsManager manager)
    {
        switch (eventType)
        {
            // AdServer is inited once, on the first start; it is stopped whenever the app goes to the background.
            case PluginEvent.PM_START:
                // A resume sends PM_START again; this flag keeps Init and EnablePluginWork to the
                // very first start, while Stop runs on each pause.
                if (started) return;
                started = true;
                Velvovex.AdServer.Init(ServerAddress, ApplicationCode);
                Velvovex.AdServer.EnablePluginWork();
                break;

            case PluginEvent.PM_STOP:
                Velvovex.AdServer.Stop();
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
        ServerAddress = "";
        ApplicationCode = 0;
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
