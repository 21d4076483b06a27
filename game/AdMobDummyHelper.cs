/*
 * Shows an AdMob interstitial and reports its outcome through one callback. Init sets Present to
 * true regardless of configuration. OpenInterstitial subscribes to the manager's closed and
 * load-failed events before asking AdMob to show the ad. The first event removes both handlers and
 * reports true for a close or false for a failure.
 */
using System;
using UnityEngine;

public class AdMobDummyHelper
{
    private Action<bool> eOnClose;

    private void pInit()
    {
        Present = true;
    }

    private void pOpenInterstitial(Action<bool> onClose)
    {
        eOnClose = onClose;

        AdMobManager.didAdClosedEvent += OnInterstitialClosed;
        AdMobManager.didAdFailToLoadEvent += OnInterstitialFailed;
        AdMob.ShowInterstitial();
    }

    private void OnInterstitialClosed()
    {
        AdMobManager.didAdClosedEvent -= OnInterstitialClosed;
        AdMobManager.didAdFailToLoadEvent -= OnInterstitialFailed;

        if(eOnClose != null)
        {
            eOnClose(true);
        }
    }

    private void OnInterstitialFailed(string s)
    {
        AdMobManager.didAdClosedEvent -= OnInterstitialClosed;
        AdMobManager.didAdFailToLoadEvent -= OnInterstitialFailed;

        if(eOnClose != null)
        {
            eOnClose(false);
        }

        Debug.Log("AdMob error interstitial: " + s);
    }

    public bool Present { get; private set; }

    public void Init()
    {
        Present = false;
        pInit();
    }

    public void OpenInterstitial(Action<bool> onClose)
    {
        // When Present is false nothing is shown and onClose is never called.
        if(Present)
        {
            pOpenInterstitial(onClose);
        }
    }
}
