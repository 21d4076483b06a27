/*
 * A plugin for PluginsManager that, on its first PM_START, adds a ChartboostManager object, inits
 * the Chartboost SDK with the serialized AppID and AppSignature, points the SDK's messages at that
 * object and caches an interstitial and the more-apps page. Every PM_START, the first included,
 * then calls StartCB. InitPluginKeys resets both ids to empty strings.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChartboostPM : Velvovex.IEventListener
{
    [SerializeField]
    public string AppID;

    [SerializeField]
    public string AppSignature;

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
            // The SDK is set up on the first start and started on every start; AdServer.Stop stops it.
            case PluginEvent.PM_START:
                if (!inited)
                {
                    inited = true;
                    // The manager is made before SetListenerName because the listener is found by
                    // this object's name, which AddCustomManager sets to the type name
                    // "ChartboostManager".
                    ChartboostManager cm = PluginsManager.Instance.AddCustomManager<ChartboostManager>();
                    Chartboost.Init(AppID, AppSignature);
                    Chartboost.SetListenerName(cm.name);
                    Chartboost.CacheInterstitial();
                    Chartboost.CacheMoreApps();
                }
                Chartboost.StartCB();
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
        AppID = "";
        AppSignature = "";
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
