/*
 * Runs two independent flows, an interstitial and a more-apps page, each with its own callback
 * field. An open method stores the callback, subscribes to the manager's close, click and failure
 * events and asks Chartboost to show. When the plugin is not registered, it reports false at once
 * instead. The first event of a flow unsubscribes that flow's three handlers and invokes the
 * callback once, true for close or click and false for failure. It then nulls the callback so a
 * stray event cannot repeat the call. CanCloseMoreApps and Stop reach the plugin only when Present
 * is true.
 */
using System;
using UnityEngine;

public class ChartboostInterstititalHelper
{
    /// <summary>
    /// Callback for the interstitial flow; eOnCloseMA belongs to the more-apps flow, so both may be
    /// pending at once.
    /// </summary>
    protected Action<bool> eOnClose;
    protected Action<bool> eOnCloseMA;
    /// <summary>
    /// Holds the last CanCloseMoreApps answer; it is reset to true before each query.
    /// </summary>
    protected bool canCloseMoreApps = true;

    private void pInit()
    {
        Present = PluginsManager.Instance.HasPlugin("ChartboostPM");
    }

    private void pOpenInterstitial()
    {
        ChartboostManager.didCloseInterstitialEvent += OnInterstitialClosed;
        ChartboostManager.didFailToLoadInterstitialEvent += OnInterstitialFailed;
        ChartboostManager.didClickInterstitialEvent += OnInterstitialClicked;

        Chartboost.ShowInterstitial();
    }

    private void pCanCloseMoreApps()
    {
        // Takes its answer from whether an interstitial is open, which is false when the plugin
        // call cannot be made.
        canCloseMoreApps = Chartboost.InterstitialOpened();
    }

    private void pOpenMoreApps()
    {
        ChartboostManager.didCloseMoreAppsEvent += OnMoreAppsClosed;
        ChartboostManager.didClickMoreAppsEvent += OnClickMoreApps;
        ChartboostManager.didFailToLoadMoreAppsEvent += OnFailLoadMoreApps;

        Chartboost.ShowMoreApps();
        Chartboost.CacheMoreApps();
    }

    private void pStopPlugin()
    {
        Chartboost.StopCB();
    }

    private void OnMoreAppsClosed()
    {
        ChartboostManager.didCloseMoreAppsEvent -= OnMoreAppsClosed;
        ChartboostManager.didClickMoreAppsEvent -= OnClickMoreApps;
        ChartboostManager.didFailToLoadMoreAppsEvent -= OnFailLoadMoreApps;

        if(eOnCloseMA != null)
        {
            Debug.Log("MOREAPPS CLOSED");
            eOnCloseMA(true);
            eOnCloseMA = null;
        }
    }

    private void OnClickMoreApps()
    {
        ChartboostManager.didCloseMoreAppsEvent -= OnMoreAppsClosed;
        ChartboostManager.didClickMoreAppsEvent -= OnClickMoreApps;
        ChartboostManager.didFailToLoadMoreAppsEvent -= OnFailLoadMoreApps;

        if(eOnCloseMA != null)
        {
            eOnCloseMA(true);
            eOnCloseMA = null;
        }
    }

    private void OnFailLoadMoreApps()
    {
        ChartboostManager.didCloseMoreAppsEvent -= OnMoreAppsClosed;
        ChartboostManager.didClickMoreAppsEvent -= OnClickMoreApps;
        ChartboostManager.didFailToLoadMoreAppsEvent -= OnFailLoadMoreApps;

        if(eOnCloseMA != null)
        {
            eOnCloseMA(false);
            eOnCloseMA = null;
        }
    }

    /// <summary>
    /// The string argument is unused; only the event's arrival matters.
    /// </summary>
    private void OnInterstitialClosed(string p)
    {
        ChartboostManager.didCloseInterstitialEvent -= OnInterstitialClosed;
        ChartboostManager.didFailToLoadInterstitialEvent -= OnInterstitialFailed;
        ChartboostManager.didClickInterstitialEvent -= OnInterstitialClicked;
        
        if(eOnClose != null)
        {
            eOnClose(true);
            eOnClose = null;
        }
    }

    private void OnInterstitialFailed(string e)
    {
        ChartboostManager.didCloseInterstitialEvent -= OnInterstitialClosed;
        ChartboostManager.didFailToLoadInterstitialEvent -= OnInterstitialFailed;
        ChartboostManager.didClickInterstitialEvent -= OnInterstitialClicked;

        if(eOnClose != null)
        {
            eOnClose(false);
            eOnClose = null;
        }
    }

    private void OnInterstitialClicked(string p)
    {
        ChartboostManager.didCloseInterstitialEvent -= OnInterstitialClosed;
        ChartboostManager.didFailToLoadInterstitialEvent -= OnInterstitialFailed;
        ChartboostManager.didClickInterstitialEvent -= OnInterstitialClicked;

        if(eOnClose != null)
        {
            eOnClose(true);
            eOnClose = null;
        }
    }

    public bool Present { get; private set; }

    public void Init()
    {
        Present = false;
        pInit();
    }

    public void OpenInterstitial(Action<bool> onClose)
    {
        // The callback is stored before the Present check, so the absent case uses the same
        // call-and-clear path.
        eOnClose = onClose;
        if(Present)
        {
            pOpenInterstitial();
        }
        else
        {
            if(eOnClose != null)
            {
                eOnClose(false);
                eOnClose = null;
            }
        }
    }

    public void OpenMoreApps(Action<bool> onClose)
    {
        eOnCloseMA = onClose;
        if(Present)
        {
            pOpenMoreApps();
        }
        else
        {
            if(eOnCloseMA != null)
            {
                eOnCloseMA(false);
                eOnCloseMA = null;
            }
        }
    }

    public bool CanCloseMoreApps()
    {
        // Example: with Present false this returns true without touching the plugin; with Present
        // true it returns whatever InterstitialOpened reports, which is false off device.
        canCloseMoreApps = true;
        if(Present)
        {
            pCanCloseMoreApps();
        }
        return canCloseMoreApps;
    }

    public void Stop()
    {
        if(Present)
        {
            pStopPlugin();
        }
    }
}
