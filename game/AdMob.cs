/*
 * Static facade that lets a call through only in the editor or on Android or iPhone and forwards
 * it to AdMobAndroid. Init subscribes to manager events so the first interstitial loads once init
 * completes, and a new one is requested after every close or failed load, keeping one ready for
 * ShowInterstitial.
 */
using UnityEngine;

#pragma warning disable 0067

public static class AdMob {

	public static bool isInited { get; private set; }

	#region Validation
	static bool IsNotSupportedPlatform {
		get {
			// True for any other platform, which turns every action into a no-op; the editor
			// passes.
			return !Application.isEditor && Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer;
		}
	}
	#endregion

	#region Actions

    public static void Init(string adUnitId)
    {
        if (IsNotSupportedPlatform)
            return;

        AdMobManager.onInitCompleteEvent += () => {
            // isInited is set only here, from the manager's init-complete event, not when Init is
            // called.
            isInited = true;
            AdMobAndroid.LoadInterstitial();
        };
        AdMobManager.didAdClosedEvent += onCloseInterstitial;
        AdMobManager.didAdFailToLoadEvent += onFailedLoadInterstitial;
        AdMobAndroid.Init(adUnitId);
    }

    public static void SetListenerName(string listenerName)
    {
        if (IsNotSupportedPlatform)
            return;

        AdMobAndroid.SetListenerName(listenerName);
    }

    public static void LoadInterstitial()
    {
        if (IsNotSupportedPlatform)
            return;

        AdMobAndroid.LoadInterstitial();
    }

    public static void ShowInterstitial()
    {
        if (IsNotSupportedPlatform)
            return;

        AdMobAndroid.ShowInterstitial();
    }

    private static void onCloseInterstitial()
    {
        LoadInterstitial();
    }

    private static void onFailedLoadInterstitial(string s)
    {
        LoadInterstitial();
    }

	#endregion
}
