/*
 * Static wrapper over a Java plugin instance obtained once in the static constructor. Each method
 * returns early unless running on Android or iPhone, then forwards a call of the same name to that
 * instance, skipping it when the instance is null. ShowInterstitial, ShowMoreApps and
 * InterstitialOpened also let the editor past the platform check. The constructor has already
 * returned there without an instance, so they still do nothing or return false.
 */
using UnityEngine;


public class Chartboost {

    /// <summary>
    /// Null on any other platform, and the null checks below then make every forwarded call a
    /// no-op.
    /// </summary>
    static private AndroidJavaObject _plugin = null;

    static Chartboost() {
        if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
            return;

        // The using block disposes only the class handle; the instance returned by the static call
        // is kept in _plugin.
        using (var pluginClass = new AndroidJavaClass("com.exe.ChartboostAndroid")) {
            _plugin = pluginClass.CallStatic<AndroidJavaObject>("instance");
        }
    }

    public static void Init(string appId, string appSignature) {
        if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
            return;

        if (_plugin != null) {
            _plugin.Call("Init", appId, appSignature);
        }
    }

    public static void SetListenerName(string listenerName) {
        if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
            return;

        if (_plugin != null) {
            _plugin.Call("SetListenerName", listenerName);
        }
    }

    public static void CacheInterstitial() {
        if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
            return;

        if (_plugin != null) {
            _plugin.Call("CacheInterstitial");
        }
    }

    public static void CacheInterstitial(string location) {
        if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
            return;
        
    }

    public static void ShowInterstitial() {
        if (!Application.isEditor && Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
            return;

        if (_plugin != null) {
            _plugin.Call("ShowInterstitial");
        }
    }

    public static void ShowInterstitial(string location) {
        if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
            return;
        
    }

    public static void CacheMoreApps() {
        if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
            return;

        if (_plugin != null) {
            _plugin.Call("CacheMoreApps");
        }
    }

    public static void ShowMoreApps() {
        if (!Application.isEditor && Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
            return;

        if (_plugin != null) {
            _plugin.Call("ShowMoreApps");
        }
    }

    /// <summary>
    /// StartCB and StopCB forward the session start and stop calls;
    /// ChartboostInterstititalHelper.Stop is the caller of StopCB.
    /// </summary>
    public static void StartCB()
    {
        if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
            return;

        if (_plugin != null) {
            _plugin.Call("StartCB");
        }
    }

    public static void StopCB()
    {
        if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
            return;

        if (_plugin != null) {
            _plugin.Call("StopCB");
        }
    }


    /// <summary>
    /// Asks the Java side whether an interstitial is open; returns false whenever the call cannot
    /// be made.
    /// </summary>
    public static bool InterstitialOpened()
    {
        if (!Application.isEditor && Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
            return false;

        if (_plugin != null) {
            return _plugin.Call<bool>("InterstitialOpened");
        }
        return false;
    }
}
