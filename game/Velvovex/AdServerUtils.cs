/*
 * Helpers for AdServer: logging under a fixed prefix, some of it only in debug mode, building the
 * application's API URL, and turning the server's JSON answer into AdServerProperty values. Both
 * the answer check and the parse go through ParseDocument, which converts the JSON tree with
 * ToValue into Hashtable, ArrayList and plain values and requires a root object holding an "app"
 * object. ParseProperties then wraps "app" and each object in the three lists.
 * HasInstalledApplication asks Android through Unity's Java bridge and reports false on any
 * exception.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Velvovex
{
    /// <summary>
    /// Logging, the server's URL and the properties document of AdServer.
    /// The document: {"app": {enable, id, name, group, icon_version, "links": [{platform, bundle, link, icon, icon_version}]},
    /// "screen_ads": [{name, enable, type, info: {delay, showtype, interval, count, everycall, Chartboost, AdBuddiz, ...}, q: ["1", ...]}],
    /// "banners": [{name, shiftx, shifty, pivot}], "pushes": [{group, name, template, start_time, push_length, period, priority}]}
    /// </summary>
    public static class AdServerUtils
    {
        private const string LOG_PREFIX = "AdServer: ";

        // "_E" (extended) messages show only in AdServer's debug mode.
        public static void LogInfo_E(string message)
        {
            if (AdServer.DebugMode)
                Debug.Log(LOG_PREFIX + message);
        }

        public static void LogWarning_E(string message)
        {
            if (AdServer.DebugMode)
                Debug.LogWarning(LOG_PREFIX + message);
        }

        public static void LogWarning(string message)
        {
            Debug.LogWarning(LOG_PREFIX + message);
        }

        public static void LogError(string message)
        {
            Debug.LogError(LOG_PREFIX + message);
        }

        public static string GetAPIURLForApplication(string server, int code, bool devMode)
        {
            // Trailing slashes are stripped so the path joins with one slash: a server "S/" with
            // code 7 and devMode gives "S/api/app/7?dev=1".
            return server.TrimEnd('/') + "/api/app/" + code + (devMode ? "?dev=1" : string.Empty);
        }

        public static bool ParseReceivedPropertiesWithoutErrors(string text, string url)
        {
            Hashtable root;
            // The parsed tree is thrown away here; only whether an error text came back matters.
            string error = ParseDocument(text, out root);
            if (error == null)
                return true;
            LogError("Wrong answer from " + url + ": " + error);
            return false;
        }

        public static void ParseProperties(string content, out AdServer.AdServerProperty? app, out AdServer.AdServerProperty[] screenAds, out AdServer.AdServerProperty[] banners, out AdServer.AdServerProperty[] pushes, out AdServer.AdServerProperty? links)
        {
            // All outputs start as null, so on a parse error callers get nulls rather than empty
            // arrays.
            app = null;
            links = null;
            screenAds = null;
            banners = null;
            pushes = null;

            Hashtable root;
            string error = ParseDocument(content, out root);
            if (error != null)
            {
                LogError("Can't parse properties: " + error);
                return;
            }
            // The hot links are read from the "links" list of the application object.
            app = new AdServer.AdServerProperty((Hashtable)root["app"]);
            // links gets the same value as app rather than a separate parse of the "links" list.
            links = app;
            screenAds = ToProperties(root["screen_ads"]);
            banners = ToProperties(root["banners"]);
            pushes = ToProperties(root["pushes"]);
        }

        /// <summary>
        /// Asks the device's package manager whether an application with that bundle is installed.
        /// </summary>
        public static bool HasInstalledApplication(string bundle)
        {
            try
            {
                // The package manager is reached through the current activity held by Unity's
                // player class; every Call here crosses the Java bridge.
                using (AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity");
                    AndroidJavaObject packageManager = activity.Call<AndroidJavaObject>("getPackageManager");
                    AndroidJavaObject intent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", bundle);
                    // Android gives a launch intent only for an installed, launchable package, and
                    // its package is still compared with the bundle asked for.
                    return intent != null && intent.Call<string>("getPackage") == bundle;
                }
            }
            catch
            {
                // Any exception from the Java bridge counts as not installed.
                return false;
            }
        }

        // Returns null for a properties document, else what is wrong with it.
        private static string ParseDocument(string text, out Hashtable root)
        {
            root = null;
            try
            {
                using (JsonDocument document = JsonDocument.Parse(text))
                {
                    // A root that is not an object, such as an array, becomes null through the
                    // as-cast and is reported below.
                    root = ToValue(document.RootElement) as Hashtable;
                }
            }
            catch (Exception e)
            {
                return "not JSON (" + e.Message + ")";
            }
            if (root == null)
                return "not a JSON object";
            // A missing "app" key gives null from the Hashtable indexer, so it fails this test
            // just as a non-object value does.
            if (!(root["app"] is Hashtable))
                return "no \"app\" object";
            return null;
        }

        private static AdServer.AdServerProperty[] ToProperties(object list)
        {
            ArrayList items = list as ArrayList;
            // Null or any non-array section gives an empty array, not null.
            if (items == null)
                return new AdServer.AdServerProperty[0];
            List<AdServer.AdServerProperty> result = new List<AdServer.AdServerProperty>();
            for (int i = 0; i < items.Count; i++)
            {
                // Elements that are not objects are dropped, so the result can be shorter than the
                // list: [{...}, 3, {...}] gives two properties.
                if (items[i] is Hashtable)
                    result.Add(new AdServer.AdServerProperty((Hashtable)items[i]));
            }
            return result.ToArray();
        }

        // Objects become Hashtable, arrays ArrayList, numbers long or double.
        private static object ToValue(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    // A duplicate key keeps its last value, since the indexer overwrites.
                    Hashtable table = new Hashtable();
                    foreach (JsonProperty property in element.EnumerateObject())
                        table[property.Name] = ToValue(property.Value);
                    return table;
                case JsonValueKind.Array:
                    ArrayList list = new ArrayList();
                    foreach (JsonElement item in element.EnumerateArray())
                        list.Add(ToValue(item));
                    return list;
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    long number;
                    // Integers that fit a long stay exact: 3 becomes long 3, while 3.5 or 1e30
                    // falls through to double.
                    if (element.TryGetInt64(out number))
                        return number;
                    return element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    // JSON null, like any other kind, becomes null.
                    return null;
            }
        }
    }
}
