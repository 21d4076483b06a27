using System.Collections.Generic;
using UnityEngine;

public class AdMobPM : Velvovex.IEventListener
{
    [SerializeField]
    [HideInInspector]
    public string AndroidUnitID;

    [SerializeField]
    [HideInInspector]
    public string IOSUnitID;

    [HideInInspector]
    [SerializeField]
    public bool ShowInterstitialOnStart;


    /*******************************LOGIC PART*******************************/
    #region v2.0 LOGIC_PART

    public override void DrawContent()
    {
    }

    public override void HandleEvent(PluginEvent eventType, PluginsManager manager)
    {
        switch (eventType)
        {
            case PluginEvent.PM_DRAW_CONTENT:
                return;

            case PluginEvent.PM_ONENABLE:
                return;

            case PluginEvent.PM_STOP:
                return;

            // Setup runs on PM_START. It is skipped once AdMob has reported init complete, so later
            // starts add no manager or handlers.
            case PluginEvent.PM_START:
                if (AdMob.isInited) return;

                // The manager is added before the startup handler and AdMob.Init subscribe to its
                // events.
                PluginsManager.Instance.AddCustomManager<AdMobManager>();

                if (ShowInterstitialOnStart)
                {
                    // This is subscribed before Init so the load requested when init completes can
                    // trigger the startup show.
                    AdMobManager.didAdLoadedEvent += StarupInterstitial;
                }

                AdMob.Init(AndroidUnitID);
                break;

            default: break;
        }
    }

    private void StarupInterstitial()
    {
        // Unsubscribing first means only the first loaded ad is shown at startup. Reloads after a
        // close do not open another one.
        AdMobManager.didAdLoadedEvent -= StarupInterstitial;
        AdMob.ShowInterstitial();
    }

    #endregion

    /*************************PLUGIN MANAGER SETTINGS************************/
    #region v2.0 PLUGIN_MANAGER_SETTINGS

    public override void InitPluginKeys()
    {
        pluginKeys = new List<string>();
        pluginKeys.Add("");
        AndroidUnitID = "";
        IOSUnitID = "";
        ShowInterstitialOnStart = false;
    }

    public override bool UseSaveExternalData()
    {
        return false;
    }

    // Return 'true' if you want to override internal file save
    // Return 'false' if not or you havn't any external data to save
    public override bool SaveExternalData()
    {
        return false;
    }

    #endregion
}
