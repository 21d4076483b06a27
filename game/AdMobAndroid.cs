/*
 * Thin bridge to a Java plugin singleton: the static constructor fetches the instance once, and
 * each method forwards its arguments by method name, doing nothing when no instance was obtained.
 */
using UnityEngine;

public static class AdMobAndroid
{
    /// <summary>
    /// Stays null if the class lookup yields null, which makes every call below a no-op.
    /// </summary>
    static private AndroidJavaObject _plugin = null;

    static AdMobAndroid()
    {
        using (var pluginClass = new AndroidJavaClass("com.velvovex.admobplugin.AdMobUnityPlugin"))
        {
            if (pluginClass != null)
            {
                _plugin = pluginClass.CallStatic<AndroidJavaObject>("Instance");
            } else {
                Debug.Log("class not founded");
            }
        }
    }

    public static void Init(string adUnitID)
    {
        if (_plugin != null) {
            int result = _plugin.Call<int>("Init", adUnitID);
            // The Java Init reports failure by returning -1; only that value is logged.
            if (result == -1) {
                Debug.LogError("MoPub. Error init plugin.");
                return;
            }
        }
    }

    public static void LoadInterstitial()
    {
        if (_plugin != null) {
            _plugin.Call("LoadInterstitial");
        }
    }

    public static void ShowInterstitial()
    {
        if (_plugin != null) {
            _plugin.Call("ShowInterstitial");
        }
    }

    public static void SetListenerName(string listenerName) {
        if (_plugin != null) {
            _plugin.Call("SetListenerName", listenerName);
        }
    }

}
