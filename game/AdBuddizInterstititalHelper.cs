/*
 * Wraps one interstitial show behind a single completion callback. Init sets Present from whether
 * the plugin manager has the plugin registered. OpenInterstitial then either subscribes to the
 * manager's hide, fail and click events and asks the binding to show the ad, or reports false at
 * once. Whichever event fires first unsubscribes all three handlers, so one show yields one
 * callback.
 */
using System;
using UnityEngine;

public class AdBuddizInterstititalHelper
{
    /// <summary>
    /// Holds the callback from the latest OpenInterstitial call; it is not cleared after use.
    /// </summary>
    protected Action<bool> eOnClose;

    private void pInit()
    {
        Present = PluginsManager.Instance.HasPlugin("AdBuddizPM");
    }

    private void pOpenInterstitial()
    {
        AdBuddizManager.didHideAd += OnInterstitialHide;
        AdBuddizManager.didFailToShowAd += OnInterstitialShowError;
        AdBuddizManager.didClick += OnInterstitialClick;

        AdBuddizBinding.showAd();
    }

    private void OnInterstitialHide()
    {
        AdBuddizManager.didHideAd -= OnInterstitialHide;
        AdBuddizManager.didFailToShowAd -= OnInterstitialShowError;
        AdBuddizManager.didClick -= OnInterstitialClick;

        if(eOnClose != null)
        {
            eOnClose(true);
        }
    }

    private void OnInterstitialShowError(string error)
    {
        AdBuddizManager.didHideAd -= OnInterstitialHide;
        AdBuddizManager.didFailToShowAd -= OnInterstitialShowError;
        AdBuddizManager.didClick -= OnInterstitialClick;

        Debug.Log("AdBuddiz error interstitial: " + error);
        if(eOnClose != null)
        {
            eOnClose(false);
        }
    }

    /// <summary>
    /// A click is also reported as true and ends the subscription, so a later hide is not reported.
    /// </summary>
    private void OnInterstitialClick()
    {
        AdBuddizManager.didHideAd -= OnInterstitialHide;
        AdBuddizManager.didFailToShowAd -= OnInterstitialShowError;
        AdBuddizManager.didClick -= OnInterstitialClick;

        if(eOnClose != null)
        {
            eOnClose(true);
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
            }
        }
    }
}
