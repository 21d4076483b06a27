using System;
using UnityEngine;

/// <summary>
/// The C# side of the AdMob Java plugin: the plugin sends its messages to this object, and they
/// are raised as the static events.
/// </summary>
public class AdMobManager : MonoBehaviour
{
    public static event Action onInitCompleteEvent;
    public static event Action didAdLoadedEvent;
    public static event Action didAdClosedEvent;
    public static event Action<string> didAdFailToLoadEvent;

    void Awake()
    {
        // The plugin finds its listener by the object's name.
        AdMob.SetListenerName(gameObject.name);
    }

    void onInitComplete(string empty)
    {
        if (onInitCompleteEvent != null)
            onInitCompleteEvent();
    }

    void onAdLoaded(string empty)
    {
        if (didAdLoadedEvent != null)
            didAdLoadedEvent();
    }

    void onAdClosed(string empty)
    {
        if (didAdClosedEvent != null)
            didAdClosedEvent();
    }

    void onAdFailedToLoad(string error)
    {
        if (didAdFailToLoadEvent != null)
            didAdFailToLoadEvent(error);
    }
}
