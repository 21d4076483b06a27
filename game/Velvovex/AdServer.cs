using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Velvovex
{
    /// <summary>
    /// Класс реализующий логику работы с сервером AdServer
    /// </summary>
    public static class AdServer
    {
        private const float TIMEOUT_FOR_STATUP_INTERSTITIAL = 4f;


        internal const string PACKED_FILE_PATH = "Assets/Resources/AdServer/DefaultProps.bytes";
        internal const string PACKED_FILE_DIRECTORY = "Assets/Resources/AdServer/";
        public const string PACKED_HOTLINK_ICON_PATH = "Assets/Resources/AdServer/DefaultHotLinkIcon.png";
        // The same files as the build holds them, for Resources.Load.
        internal const string PACKED_FILE_RESOURCE = "AdServer/DefaultProps";
        public const string PACKED_HOTLINK_ICON_RESOURCE = "AdServer/DefaultHotLinkIcon";

        /// <summary>
        /// Версия клиента AdServer
        /// </summary>
        public const string ADSERVER_VERSION = "v1.2";

        /// <summary>
        /// Тип показа баннерных рекламных объявлений
        /// </summary>
        public enum AdServerBannerPivot : int { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight };

        /// <summary>
        /// Тип показа объявлений на весь экран
        /// </summary>
        public enum AdServerInterstitialType : int
        {
            Chartboost = 0x1,
            AdBuddiz = 0x2,
            AppSponsor = 0x4,
            AdMob = 0x8,
            ChartboostAppWall = 0x10
        };

        /// <summary>
        /// Порядок показа объявлений на весь экран
        /// </summary>
        public enum AdServerShowType : int { One = 0, Queue = 1 };

        /// <summary>
        /// Свойства текущего приложения
        /// </summary>
        public struct AdServerProperty
        {
            private const int ANDROID_PLATFORM_ID = 1;
            private const int IPHONE_PLATFORM_ID = 2;

            private System.Collections.Hashtable json;
            private System.Collections.Hashtable hotlinkCahcedItem;

            public AdServerProperty(System.Collections.Hashtable json)
            {
                this.json = json;
                hotlinkCahcedItem = null;
            }

            private T GetParameter<T>(string name, T defaultValue)
            {
                if (json==null || !json.ContainsKey(name))
                    return defaultValue;
                try
                {
                    return (T)System.Convert.ChangeType(json[name], typeof(T));
                }catch{
                    return defaultValue;
                }
            }
            private T GetParameter<T>(string parent, string name, T defaultValue)
            {
                if (json == null || !json.ContainsKey(parent))
                    return defaultValue;
                try
                {
                    Hashtable data = (Hashtable)json[parent];
                    if (!data.ContainsKey(name))
                        return defaultValue;
                    return (T)System.Convert.ChangeType(data[name], typeof(T));
                }
                catch
                {
                    return defaultValue;
                }
            }
            private T GetParameter<T>(int platform, string name, T defaultValue)
            {
                if (json == null || !json.ContainsKey("links"))
                    return defaultValue;
                try
                {
                    if (hotlinkCahcedItem == null)
                    {
                        ArrayList links = (ArrayList)json["links"];
                        for (int i = 0; i < links.Count; i++)
                        {
                            Hashtable link = (Hashtable)links[i];
                            if (link.ContainsKey("platform") && link["platform"].ToString() == platform.ToString() && link.ContainsKey("bundle"))
                            {
                                string bundle = (string)link["bundle"];
                                if (AdServerUtils.HasInstalledApplication(bundle) == false)
                                {
                                    AdServerUtils.LogInfo_E("Application with bundle " + bundle + " not installed yet. Use this hotlink");
                                    hotlinkCahcedItem = link;
                                    break;
                                }
                                else AdServerUtils.LogInfo_E("Application with bunlde " + bundle + " already installed. Skip hotlink for this bundle");
                            }
                        }
                    }
                    if (hotlinkCahcedItem == null)
                        return defaultValue;

                    if (!hotlinkCahcedItem.ContainsKey(name))
                        return defaultValue;
                    return (T)System.Convert.ChangeType(hotlinkCahcedItem[name], typeof(T));
                }
                catch {
                    return defaultValue;
                }
            }

            public bool isEnabled { get { return GetParameter<int>("enable", 0) == 1; } }
            public int ID { get { return GetParameter<int>("id", -1); } }

            public string AppName { get { return GetParameter<string>("name", string.Empty); } }
            public int AppCode { get { return GetParameter<int>("id", 0); } }
            public int AppGroup { get { return GetParameter<int>("group", 0); } }
            public int AppIconVersion { get { return GetParameter<int>("icon_version", -1); } }
            
            [Obsolete("Use lnk_AndroidHotLink", true)]
            public string AppAndroidHotLink { get { return GetParameter<string>("android_hotlink", string.Empty); } }
            [Obsolete("Use lnk_iOSHotLink", true)]
            public string AppiOSHotLink { get { return GetParameter<string>("ios_hotlink", string.Empty); } }
            [Obsolete("Use lnk_AndroidHotLink_Icon and lnk_iOSHotLink_Icon",true)]
            public string AppIconLink { get { return GetParameter<string>("icon_link", null); } }

            public string lnk_AndroidHotLink { get { return GetParameter<string>(ANDROID_PLATFORM_ID, "link", string.Empty); } }
            public string lnk_iOSHotLink { get { return GetParameter<string>(IPHONE_PLATFORM_ID, "link", string.Empty); } }
            public int lnk_AndroidHotLinkVersion { get { return GetParameter<int>(ANDROID_PLATFORM_ID, "icon_version", -1); } }
            public int lnk_iOSHotLinkVersion { get { return GetParameter<int>(IPHONE_PLATFORM_ID, "icon_version", -1); } }
            public string lnk_AndroidHotLink_Icon { get { return GetParameter<string>(ANDROID_PLATFORM_ID, "icon", null); } }
            public string lnk_iOSHotLink_Icon { get { return GetParameter<string>(IPHONE_PLATFORM_ID, "icon", null); } }

            public string lnk_CurrentHotLink { get { return Application.platform == RuntimePlatform.IPhonePlayer ? lnk_iOSHotLink : lnk_AndroidHotLink; } }
            public string lnk_CurrentHotLink_Icon { get { return Application.platform == RuntimePlatform.IPhonePlayer ? lnk_iOSHotLink_Icon : lnk_AndroidHotLink_Icon; } }
            public int lnk_CurrentHotLink_IconVersion { get { return Application.platform == RuntimePlatform.IPhonePlayer ? lnk_iOSHotLinkVersion : lnk_AndroidHotLinkVersion; } }

            public bool scrAd_isStart { get { return (GetParameter<string>("name", string.Empty) == "start"); } }
            public bool scrAd_isClose { get { return (GetParameter<string>("name", string.Empty) == "end"); } }
            public bool scrAd_isTimeInterval { get { return (GetParameter<string>("name", string.Empty) == "interval"); } }
            public bool scrAd_isTapInterval { get { return (GetParameter<string>("name", string.Empty) == "tap"); } }
            public bool scrAd_isCustom {
                get {
                    string name = GetParameter<string>("name", string.Empty);
                    return name != "end" && name != "start" && name != "tap" && name != "interval";
                }
            }
            public AdServerInterstitialType scrAd_InterstitialType { get { return (AdServerInterstitialType)GetParameter<byte>("type", 0); } }
            public float scrAd_StartDelay { get { return GetParameter<float>("info", "delay", 0); } }
            public AdServerShowType scrAd_StartShowType { get { return (AdServerShowType)GetParameter<byte>("info", "showtype", 0); } }
            public float scrAd_TimeInterval_interval { get { return GetParameter<float>("info", "interval", 60f); } }

            [Obsolete("Use scrAd_Interval_Chance(type)")]
            public float scrAd_Interval_CB_Chance { get { return GetParameter<int>("info", "Chartboost", 0); } }
            [Obsolete("Use scrAd_Interval_Chance(type)")]
            public float scrAd_Interval_AB_Chance { get { return GetParameter<int>("info", "AdBuddiz", 0); } }
            public float scrAd_Interval_Chance(AdServerInterstitialType type) { return GetParameter<int>("info", type.ToString(), 0); }
            public int scrAd_TapInterval_interval { get { return GetParameter<int>("info", "count", 15); } }
            public int scrAd_Custom_period { get { return GetParameter<int>("info", "everycall", 0); } }
            public string scrAd_Custom_name { get { return GetParameter<string>("name", string.Empty); } }
            public List<AdServerInterstitialType> scrAd_Queue
            {
                get
                {
                    List<AdServerInterstitialType> res = new List<AdServerInterstitialType>();
                    ArrayList queue = (ArrayList)json["q"];
                    if (queue != null)
                    {
                        for (int i = 0; i < queue.Count; i++)
                        {
                            byte countType;
                            if (byte.TryParse((string)queue[i], out countType))
                            {
                                res.Add((AdServerInterstitialType)countType);
                            }
                        }
                    }
                    return res;
                }
            }

            public string ban_Custom_name { get { return GetParameter<string>("name", string.Empty); } }
            public int ban_Xoffset { get { return GetParameter<int>("shiftx", 0); } }
            public int ban_Yoffset { get { return GetParameter<int>("shifty", 0); } }
            public AdServerBannerPivot ban_Pivot { get { return (AdServerBannerPivot)GetParameter<byte>("pivot", (byte)AdServerBannerPivot.Center); } }

            public int push_Group { get { return GetParameter<int>("group", 0); } }
            public string push_Name { get { return GetParameter<string>("name", string.Empty); } }
            public string push_Template { get { return GetParameter<string>("template", string.Empty); } }
            public int push_StartTime { get { return GetParameter<int>("start_time", 0); } }
            public int push_Length { get { return GetParameter<int>("push_length", 0); } }
            public int push_Period { get { return GetParameter<int>("period", 24); } }
            public int push_PRiority { get { return GetParameter<int>("priority", 0); } }
        }

        private static bool startupInterstitialAlreadyOpened = false;
        private static bool onCloseInterstitialOpened = false;

        /// <summary>
        /// Адрес сервера, на который будут отправляться запросы
        /// </summary>
        internal static string ServerAddress { get; private set; }
        /// <summary>
        /// Код приложения на сервере
        /// </summary>
        public static int ApplicationCode { get; private set; }

        /// <summary>
        /// Был ли инициализирован сервер
        /// </summary>
        public static bool isInited { get; private set; }

        /// <summary>
        /// Включить режим для разработки. В этом режиме можно протестировать попап объявления, банерные объявления ne содержат настоящей рекламы
        /// Можно установить только через код! Перед выкладыванием приложения на маркет установи false
        /// </summary>
        internal static bool DevMode { get; set; }

        internal static bool DebugMode { get; set; }

        private static AdServerCustomManager customManager;

        private static string localFile;
        private static string localIconFile;

        /// <summary>
        /// Находится ли плагин с рекламой на экране
        /// </summary>
        public static bool isInterstitialOpened { get; private set; }

        [Obsolete("Deprecated. Use isInterstitialOpened")]
        public static bool isMoreAppsOpened { get { return isInterstitialOpened; } }

        private static float timeIntervalInterstitial_timer = 0f;
        private static bool timeIntervalInterstitial_enabled = false;

        /// <summary>
        /// Работает ли плагин в настоящее время
        /// </summary>
        public static bool PluginIsWorked { get; private set; }

        private static int tapIntervalInterstitial_taps = 0;
        private static bool tapIntervalInterstitial_enabled = false;

        private static Dictionary<string, int> InterstitialShowNums = new Dictionary<string, int>();

        private static bool DataLoadedFromServer = false;
        private static bool ActualPropertiesLoadedEvented = false;

        private static AdServerProperty timeIntervalInterstitial_props;
        private static AdServerProperty tapIntervalInterstitial_props;
        internal static AdServerProperty LinksProperties;
        internal static AdServerProperty AppProperties;
        internal static AdServerProperty[] ScreenAdsProperties;
        internal static AdServerProperty[] BannersProperties;

        internal static AdServerProperty[] _pushes;

        public static AdServerCustomManager AdServerManager { get { return customManager; } }
        /// <summary>
        /// Возможность показа межстраничного объявления на таймер
        /// </summary>
        public static bool EnableShowTimePeriodicInterstitial { get; set; }
        /// <summary>
        /// Возможность показа межстраничного объявления по нажатиям
        /// </summary>
        public static bool EnableShowTapPeriodicInterstitial { get; set; }
        /// <summary>
        /// Возможность показа межстраничного объявления по нажатиям и по таймеру
        /// </summary>
        public static bool EnableShowPeriodicInterstitial { set { EnableShowTapPeriodicInterstitial = value; EnableShowTimePeriodicInterstitial = value; } }

        /// <summary>
        /// Был ли показан вступительный попап с рекламой?
        /// </summary>
        public static bool StartInterstitialsOpened { get { return startupInterstitialAlreadyOpened; } }
        public static bool CloseInterstitialOpened { get { return onCloseInterstitialOpened; } }

        private static int AppIconCurrentVersion = -1;

        private static string HotLinkCurrentIcon = string.Empty;
        private static int HotLinkCurrentVersion = -1;


        private static void CreateCustomManager()
        {
            if (customManager == null)
            {
                customManager = PluginsManager.Instance.AddCustomManager<AdServerCustomManager>();
                customManager.name = "AdServerCM";
            }
            else
                AdServerUtils.LogWarning("Duplicate creating custom manager for AdServer. Check that.");
        }
        private static void EVENT(string eventName)
        {
            if (customManager != null)
            {
                customManager.SendMessage(eventName, SendMessageOptions.DontRequireReceiver);
            }
        }

        /// <summary>
        /// Найти рекламмное объявление по его названию
        /// </summary>
        public static AdServerProperty? FindScreenAdProperties(string adName, AdServerProperty[] fromProps = null)
        {
            AdServerProperty[] props = fromProps;
            if (props == null)
                props = ScreenAdsProperties;
            if (props == null)
                return null;
            for (int i = 0; i < props.Length; i++)
                if (props[i].scrAd_Custom_name.Equals(adName))
                    return props[i];
            AdServerUtils.LogWarning_E(string.Format("Properties for screenAd '{0}' not founded", adName));
            return null;
        }
        public static AdServerProperty? FindBannerAdProperties(string adName, AdServerProperty[] fromProps = null)
        {
            AdServerProperty[] props = fromProps;
            if (props == null)
                props = BannersProperties;
            if (props == null)
                return null;
            for (int i = 0; i < props.Length; i++)
                if (props[i].scrAd_Custom_name.Equals(adName))
                    return props[i];
            AdServerUtils.LogWarning_E(string.Format("Properties for bannerAd '{0}' not founded", adName));
            return null;
        }

        /// <summary>
        /// Получить свойства приложения
        /// </summary>
        internal static AdServerProperty GetApplicationProperties() { return AppProperties; }

        private static bool ShowInterstitialWithProps(AdServerProperty prop, Action onClose)
        {
            if (isInterstitialOpened)
            {
                AdServerUtils.LogWarning_E("Intertitial already opened. New interstitial canceled");
                return false;
            }
            AdServerInterstitialType avt = prop.scrAd_InterstitialType;
            AdServerShowType showType = prop.scrAd_StartShowType;

            List<Action> finalOnClose = new List<Action>();
            finalOnClose.Add(() =>
                {
                    isInterstitialOpened = false;
                    EVENT("AdServer_OnInterstitialClosed");
                    if (onClose != null)
                        onClose();
                }
            );

            Action<bool> FinalOnCloseIterator = new Action<bool>((bool b)=>
                {
                    if (showType == AdServerShowType.Queue || (b==false))
                    {
                        if (finalOnClose.Count > 0)
                        {
                            Action toYield = finalOnClose[finalOnClose.Count - 1];
                            finalOnClose.RemoveAt(finalOnClose.Count - 1);

                            toYield();
                        }
                    }
                    else
                    {
                        if (finalOnClose.Count > 0)
                        {
                            Action toYield = finalOnClose[0];
                            finalOnClose.Clear();
                            toYield();
                        }
                    }
                }
            );

            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                isInterstitialOpened = false;
                AdServerUtils.LogWarning_E("Internet not reachable. Interstitial canceled");
                if (onClose != null)
                    onClose();
                return false;
            }

            List<AdServerInterstitialType> availableType = new List<AdServerInterstitialType>();
            List<AdServerInterstitialType> notUsedTypes = new List<AdServerInterstitialType>();
            AdServerInterstitialType[] tempTypes = prop.scrAd_Queue.ToArray();

            for (int i = 0; i < tempTypes.Length; i++)
            {
                if ((avt & tempTypes[i]) == tempTypes[i])
                {
                    availableType.Add(tempTypes[i]);
                    notUsedTypes.Add(tempTypes[i]);
                }
            }
            if (showType == AdServerShowType.One)
            {
                while (notUsedTypes.Count>0)
                {
                    int id = UnityEngine.Random.Range(0, notUsedTypes.Count);
                    switch (notUsedTypes[id])
                    {
                        case AdServerInterstitialType.Chartboost:
                            finalOnClose.Add(() =>
                            {
                                isInterstitialOpened = true;
                                AdBuddizChartboostInterstitialDummy.ChartBoostHelper.OpenInterstitial(FinalOnCloseIterator);
                            });
                            break;
                        case (AdServerInterstitialType.AdBuddiz):
                            finalOnClose.Add(() =>
                            {
                                isInterstitialOpened = true;
                                AdBuddizChartboostInterstitialDummy.AdBuddizHelper.OpenInterstitial(FinalOnCloseIterator);
                            });
                            break;
                        case (AdServerInterstitialType.AppSponsor):
                            finalOnClose.Add(() =>
                            {
                                isInterstitialOpened = true;
                                AppSponsorDummy.AppSponsorPlugin.OpenInterstitial(FinalOnCloseIterator);
                            });
                            break;
                        case (AdServerInterstitialType.AdMob):
                            finalOnClose.Add(() =>
                            {
                                isInterstitialOpened = true;
                                AdMobDummy.AdMobPlugin.OpenInterstitial(FinalOnCloseIterator);
                            });
                            break;
                        case (AdServerInterstitialType.ChartboostAppWall):
                            finalOnClose.Add(() =>
                            {
                                isInterstitialOpened = true;
                                AdBuddizChartboostInterstitialDummy.ChartBoostHelper.OpenMoreApps(FinalOnCloseIterator);
                            });
                            break;
                    }
                    notUsedTypes.RemoveAt(id);
                }
            }
            else
            {
                for (int i = availableType.Count - 1; i > -1; i--)
                {
                    switch (availableType[i])
                    {
                        case AdServerInterstitialType.Chartboost:
                            finalOnClose.Add(() =>
                            {
                                isInterstitialOpened = true;
                                AdBuddizChartboostInterstitialDummy.ChartBoostHelper.OpenInterstitial(FinalOnCloseIterator);
                            });
                            break;
                        case (AdServerInterstitialType.AdBuddiz):
                            finalOnClose.Add(() =>
                            {
                                isInterstitialOpened = true;
                                AdBuddizChartboostInterstitialDummy.AdBuddizHelper.OpenInterstitial(FinalOnCloseIterator);
                            });
                            break;
                        case (AdServerInterstitialType.AppSponsor):
                            finalOnClose.Add(() =>
                            {
                                isInterstitialOpened = true;
                                AppSponsorDummy.AppSponsorPlugin.OpenInterstitial(FinalOnCloseIterator);
                            });
                            break;
                        case (AdServerInterstitialType.AdMob):
                            finalOnClose.Add(() =>
                            {
                                isInterstitialOpened = true;
                                AdMobDummy.AdMobPlugin.OpenInterstitial(FinalOnCloseIterator);
                            });
                            break;
                        case (AdServerInterstitialType.ChartboostAppWall):
                            finalOnClose.Add(() =>
                            {
                                isInterstitialOpened = true;
                                AdBuddizChartboostInterstitialDummy.ChartBoostHelper.OpenMoreApps(FinalOnCloseIterator);
                            });
                            break;
                    }
                }
            }
            FinalOnCloseIterator(false);

            if (availableType.Count > 0)
            {
                EVENT("AdServer_OnInterstitialOpen");

                return true;
            }

            return false;
        }
        private static void ShowIntervalInterstitialWithProps(AdServerProperty prop, Action onClose)
        {
            if (isInterstitialOpened)
            {
                AdServerUtils.LogWarning_E("Intertitial already opened. New interstitial canceled");
                return;
            }
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                isInterstitialOpened = false;
                AdServerUtils.LogWarning_E("Internet not reachable. Interstitial canceled");
                if (onClose != null)
                    onClose();
                return;
            }

            float max = prop.scrAd_Interval_Chance(AdServerInterstitialType.AdBuddiz) + prop.scrAd_Interval_Chance(AdServerInterstitialType.Chartboost) + prop.scrAd_Interval_Chance(AdServerInterstitialType.AppSponsor) + prop.scrAd_Interval_Chance(AdServerInterstitialType.AdMob) + prop.scrAd_Interval_Chance(AdServerInterstitialType.ChartboostAppWall);
            float randomvalue = UnityEngine.Random.value * max;

            Action<bool> FinalOnCloseIterator = new Action<bool>((bool b) =>
            {
                isInterstitialOpened = false;
                EVENT("AdServer_OnIntervalInterstitialClose");

                if (onClose != null)
                    onClose();
            });

            isInterstitialOpened = true;
            EVENT("AdServer_OnIntervalInterstitialOpen");

            if (randomvalue < prop.scrAd_Interval_Chance(AdServerInterstitialType.Chartboost))
            {
                AdBuddizChartboostInterstitialDummy.ChartBoostHelper.OpenInterstitial(FinalOnCloseIterator);
                return;
            }
            else
            {
                randomvalue -= prop.scrAd_Interval_Chance(AdServerInterstitialType.Chartboost);
                if (randomvalue <= prop.scrAd_Interval_Chance(AdServerInterstitialType.AdBuddiz))
                {
                    AdBuddizChartboostInterstitialDummy.AdBuddizHelper.OpenInterstitial(FinalOnCloseIterator);
                    return;
                }
                else
                {
                    randomvalue -= prop.scrAd_Interval_Chance(AdServerInterstitialType.AdBuddiz);
                    if (randomvalue <= prop.scrAd_Interval_Chance(AdServerInterstitialType.AppSponsor))
                    {
                        AppSponsorDummy.AppSponsorPlugin.OpenInterstitial(FinalOnCloseIterator);
                        return;
                    }
                    else
                    {
                        randomvalue -= prop.scrAd_Interval_Chance(AdServerInterstitialType.AppSponsor);
                        if (randomvalue <= prop.scrAd_Interval_Chance(AdServerInterstitialType.AdMob))
                        {
                            AdMobDummy.AdMobPlugin.OpenInterstitial(FinalOnCloseIterator);
                            return;
                        }
                        else
                        {
                            randomvalue -= prop.scrAd_Interval_Chance(AdServerInterstitialType.AdMob);
                            if (randomvalue <= prop.scrAd_Interval_Chance(AdServerInterstitialType.ChartboostAppWall))
                            {
                                AdBuddizChartboostInterstitialDummy.ChartBoostHelper.OpenMoreApps(FinalOnCloseIterator);
                                return;
                            }
                        }
                    }
                }
            }
        }

        private static int IncShowNumForInterstitial(string interstitialCode)
        {
            if (!InterstitialShowNums.ContainsKey(interstitialCode))
                InterstitialShowNums.Add(interstitialCode, 0);
            int val = InterstitialShowNums[interstitialCode];
            InterstitialShowNums[interstitialCode] = val + 1;
            return val;
        }

        private static void ShowStartupInterstitial()
        {
            if (startupInterstitialAlreadyOpened == true)
                return;
            customManager.StartCoroutine(ShowStartupInterstitialCoroutine());
        }
        private static IEnumerator ShowStartupInterstitialCoroutine()
        {
            AdServerProperty? StatupAdProp = FindScreenAdProperties("start");

            bool enabled = (StatupAdProp != null && StatupAdProp.Value.isEnabled == true);
            if (enabled == false) yield break;

            AdServerProperty prop = StatupAdProp.Value;
            yield return new WaitForSeconds(prop.scrAd_StartDelay);
            if (startupInterstitialAlreadyOpened == true) yield break;
            startupInterstitialAlreadyOpened = true;

            ShowInterstitialWithProps(prop, () =>
            {
                EVENT("AdServer_OnStartupInterstitialClosed");
            });
        }


        /// <summary>
        /// Показать межстраничное объявление
        /// </summary>
        /// <param name="interstitialCode">Название объявления</param>
        /// <param name="OnClosed">Дейстиве которое будет выполнено по завершению показа межстраничного объявления</param>
        public static bool ShowInterstitial(string interstitialCode, Action OnClosed)
        {

            AdServerProperty? customProps = FindScreenAdProperties(interstitialCode);

            bool enabled = (customProps != null && customProps.Value.isEnabled == true && customProps.Value.scrAd_isCustom);
            if (enabled == false) return false;

            AdServerProperty prop = customProps.Value;
            int showperiod = prop.scrAd_Custom_period;

            int shownum = IncShowNumForInterstitial(interstitialCode);
            if (showperiod <= 0 || (shownum % showperiod) == 0)
            {
                return ShowInterstitialWithProps(prop, OnClosed);
            }
            return false;
        }
        /// <summary>
        /// Показать межстраничное объявления при закрытии приложения
        /// Для iOs вызывать из AppControllerExtraMethods.mm, к AppController добавь код self.startCodeStage = 1;
        /// Для Android плагин переопределяет onBackPressed.
        /// </summary>
        /// <returns></returns>
        public static bool OnCloseInterstitial()
        {
            if (isInited && Application.internetReachability != NetworkReachability.NotReachable)
            {
                AdServerProperty? customProps = FindScreenAdProperties("end");

                bool enabled = (customProps != null && customProps.Value.isEnabled == true);
                if (enabled == false) return true;

                AdServerProperty prop = customProps.Value;
                if (isInterstitialOpened == true)
                    return false;
                if (AdBuddizChartboostInterstitialDummy.ChartBoostHelper.CanCloseMoreApps() == false && onCloseInterstitialOpened == false)
                {
                    onCloseInterstitialOpened = true;

                    ShowInterstitialWithProps(prop, null);
                    return false;
                }

            }
            return true;
        }

        /// <summary>
        /// Включить работу плагина. По умолчанию отключено
        /// </summary>
        public static void EnablePluginWork()
        {
            if (PluginIsWorked == false)
            {
                AdServerUtils.LogInfo_E("Plugin start working");

            }
            PluginIsWorked = true;
        }

        /// <summary>
        /// Открыть хот линк приложения
        /// </summary>
        public static void ExecuteHotLink()
        {
            if (isInited)
                Application.OpenURL(LinksProperties.lnk_CurrentHotLink);
        }

        /// <summary>
        /// Получить хотлинк для кнопки
        /// </summary>
        /// <param name="onLoadIcon">Действие по котрому отдастся иконка хотлинка</param>
        public static void GetHotLinkIcon(Action<Texture2D> onLoadIcon)
        {
            if (isInited)
            {
                customManager.StartCoroutine(LoadHotLinkIconFromLocal(onLoadIcon));
                return;
            }
            onLoadIcon(null);
        }

        /// <summary>
        /// Инициализировать рекламу
        /// </summary>
        /// <param name="serverAddress">Адресс сервера</param>
        /// <param name="applicationCode">Код приложения, которое создано на сервере</param>
        internal static void Init(string serverAddress, int applicationCode)
        {
            if (isInited)
            {
                AdServerUtils.LogWarning("Duplicate initialization for AdServer. Check that.");
                return;
            }

            if (AdBuddizChartboostInterstitialDummy.HasAdBuddiz == false)
            {
                AdServerUtils.LogError("AdBuddiz plugin not installed. AdServer shutdown.");
                return;
            }
            if (AdBuddizChartboostInterstitialDummy.HasChartboost == false)
            {
                AdServerUtils.LogError("Chartboost plugin not installed. AdServer shutdown.");
                return;
            }
            if (MoPubDummy.HasMoPubPlugin == false)
            {
                AdServerUtils.LogError("MoPub plugin not installed. AdServer shutdown.");
                return;
            }

            ServerAddress = serverAddress;
            ApplicationCode = applicationCode;
            isInterstitialOpened = false;


            localFile = Application.persistentDataPath + "/" + applicationCode + "d/";
            if (!Directory.Exists(localFile))
            {
                Directory.CreateDirectory(localFile);
            }
            localIconFile = localFile + "_hli";
            localFile += "_p";

            PluginIsWorked = false;

            EnableShowPeriodicInterstitial = true;

            DataLoadedFromServer = false;
            ActualPropertiesLoadedEvented = false;

            DevMode = false;
            DebugMode = false;
            CreateCustomManager();
            customManager.StartCoroutine(LoadProperties());
        }
        internal static void Stop()
        {
            if (isInited)
            {
                AdBuddizChartboostInterstitialDummy.ChartBoostHelper.Stop();
            }
        }
        internal static void UpdatePlugin(float deltaTime)
        {
            if (isInited == true && PluginIsWorked == true && DataLoadedFromServer == true && startupInterstitialAlreadyOpened == false)
                ShowStartupInterstitial();
        }
        internal static void UpdateTimeIntervalInterstitial(float deltaTime)
        {
            if (PluginIsWorked == true && isInterstitialOpened == false && EnableShowTimePeriodicInterstitial == true)
            {
                if (timeIntervalInterstitial_enabled == true && timeIntervalInterstitial_props.isEnabled)
                {
                    timeIntervalInterstitial_timer += deltaTime;
                    if (timeIntervalInterstitial_timer > timeIntervalInterstitial_props.scrAd_TimeInterval_interval)
                    {
                        timeIntervalInterstitial_enabled = false;
                        AdServerUtils.LogInfo_E("Open time interval interstitial");
                        bool temp_TapInterval_enabled = tapIntervalInterstitial_enabled;
                        tapIntervalInterstitial_enabled = false;
                        ShowIntervalInterstitialWithProps(timeIntervalInterstitial_props,() =>
                        {
                            timeIntervalInterstitial_timer = 0;
                            timeIntervalInterstitial_enabled = true;
                            tapIntervalInterstitial_enabled = temp_TapInterval_enabled;
                        });
                    }
                }
                else
                {
                    timeIntervalInterstitial_timer = 0;
                }
            }
        }
        internal static void UpdateTapIntervalInterstitial(int countTaps)
        {

            if (PluginIsWorked == true && isInterstitialOpened == false && EnableShowTapPeriodicInterstitial == true)
            {
                if (tapIntervalInterstitial_enabled == true && tapIntervalInterstitial_props.isEnabled)
                {
                    tapIntervalInterstitial_taps += countTaps;
                    if (tapIntervalInterstitial_taps > tapIntervalInterstitial_props.scrAd_TapInterval_interval)
                    {
                        AdServerUtils.LogInfo_E("Open tap interval interstitial");
                        tapIntervalInterstitial_enabled = false;
                        bool temp_TimeInterval_enabled = timeIntervalInterstitial_enabled;
                        timeIntervalInterstitial_enabled = false;
                        ShowIntervalInterstitialWithProps(tapIntervalInterstitial_props,() =>
                        {
                            tapIntervalInterstitial_taps = 0;
                            tapIntervalInterstitial_enabled = true;
                            timeIntervalInterstitial_enabled = temp_TimeInterval_enabled;
                        });
                    }
                }
                else
                {
                    tapIntervalInterstitial_taps = 0;
                }
            }
        }


        

        private static IEnumerator LoadProperties()
        {
            AdServerUtils.LogInfo_E("Load local properties");
            yield return customManager.StartCoroutine(LoadPropertesFromLocal());
            isInited = true;
            AppIconCurrentVersion = AppProperties.AppIconVersion;
            if (PlayerPrefs.HasKey("AdServerLastHotLink"))
            {
                HotLinkCurrentIcon = PlayerPrefs.GetString("AdServerLastHotLink", string.Empty);
                AdServerUtils.LogInfo_E("Load lasthotlink " + HotLinkCurrentIcon);
            }
            else
            {
                HotLinkCurrentIcon = LinksProperties.lnk_CurrentHotLink_Icon;
            }
            HotLinkCurrentVersion = LinksProperties.lnk_CurrentHotLink_IconVersion;

            AdServerUtils.LogInfo_E("Wait internet connection");
            while (Application.internetReachability == NetworkReachability.NotReachable)
            {
                if (ActualPropertiesLoadedEvented == false)
                {
                    ActualPropertiesLoadedEvented = true;
                    EVENT("AdServer_OnLoadActualParameters");
                }
                yield return null;
            }

            AdServerUtils.LogInfo_E("Load properties from server");
            yield return customManager.StartCoroutine(LoadPropertiesFromServer());
            AdServerUtils.LogInfo_E("AdServer complete load properties");
            if (ActualPropertiesLoadedEvented == false)
            {
                ActualPropertiesLoadedEvented = true;
                EVENT("AdServer_OnLoadActualParameters");
            }
            DataLoadedFromServer = true;
        }
        private static IEnumerator LoadPropertiesFromServer()
        {
            string url = AdServerUtils.GetAPIURLForApplication(ServerAddress, ApplicationCode, DevMode);
#if !UNITY_WEBPLAYER
            float TimeoutForStatupInterstitial = TIMEOUT_FOR_STATUP_INTERSTITIAL;
#endif
            WWW www = new WWW(url);
            while (!www.isDone)
            {
#if !UNITY_WEBPLAYER
                if (PluginIsWorked == true && TimeoutForStatupInterstitial > 0f)
                {
                    TimeoutForStatupInterstitial -= Time.deltaTime;
                    if (TimeoutForStatupInterstitial <= 0f)
                    {
                        if (ActualPropertiesLoadedEvented == false)
                        {
                            ActualPropertiesLoadedEvented = true;
                            EVENT("AdServer_OnLoadActualParameters");
                        }
                        TimeoutForStatupInterstitial = 0;
                        ShowStartupInterstitial();
                    }
                }
#endif
                yield return null;
            }
            //done
            if (string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text))
            {
                if (AdServerUtils.ParseReceivedPropertiesWithoutErrors(www.text,url))
                {
                    File.WriteAllText(localFile, www.text);
                    
                    yield return customManager.StartCoroutine(LoadPropertesFromLocal());
                    if (HotLinkCurrentIcon != LinksProperties.lnk_CurrentHotLink_Icon || HotLinkCurrentVersion != LinksProperties.lnk_CurrentHotLink_IconVersion)
                    {
                        if (HotLinkCurrentIcon != LinksProperties.lnk_CurrentHotLink_Icon)
                        {
                            AdServerUtils.LogInfo_E("NEQ " + HotLinkCurrentIcon + " -> " + LinksProperties.lnk_CurrentHotLink_Icon);
                            AdServerUtils.LogInfo_E("Hot link icon. Downloading new hotlink icon (icon changed)");
                        }
                        else
                        {
                            AdServerUtils.LogInfo_E(string.Format("Hot link icon. Downloading new version of icon ({0}->{1})",HotLinkCurrentVersion,LinksProperties.lnk_CurrentHotLink_IconVersion));
                        }
                        yield return customManager.StartCoroutine(LoadHotLinkIcon(LinksProperties.lnk_CurrentHotLink_Icon));
                    }
                    else
                    {
                        AdServerUtils.LogInfo_E(string.Format("Hot link icon. Skip downloading icon. Local version is actual {0}",HotLinkCurrentVersion));
                    }
                }
                else
                    yield break;
            }
            else
                AdServerUtils.LogError("Error receive data: " + www.error);

        }
        private static IEnumerator LoadPropertesFromLocal()
        {
            if (!File.Exists(localFile))
            {
                TextAsset packed = Resources.Load(PACKED_FILE_RESOURCE) as TextAsset;
                if (packed == null)
                {
                    AdServerUtils.LogError("Can't find packed file with default server settings. Generate packed file in editor.");
                    yield break;
                }
                File.WriteAllBytes(localFile, packed.bytes);
            }
            string offlinePath = "file://" + (Application.platform == RuntimePlatform.WindowsEditor ? "/" : string.Empty) + localFile;
            WWW www = new WWW(offlinePath);
            while (!www.isDone)
            {
                yield return null;
            }
            if (string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text))
            {
                ParseProperties(www.text);
                AdServerPushes.StartWithPushes(_pushes);
            }
            else
                Debug.LogError("Error load local data. " + www.error);
        }

        private static void ParseProperties(string content)
        {
            AdServerProperty? app;
            AdServerProperty? linksParameters;
            AdServerUtils.ParseProperties(content, out app, out ScreenAdsProperties, out BannersProperties, out _pushes, out linksParameters);
            if (app.HasValue)
                AppProperties = app.Value;
            if (linksParameters.HasValue)
                LinksProperties = linksParameters.Value;

            AdServerProperty? timeIntervalProps = FindScreenAdProperties("interval");
            if (timeIntervalProps != null)
            {
                timeIntervalInterstitial_enabled = true;
                timeIntervalInterstitial_props = timeIntervalProps.Value;
                timeIntervalInterstitial_timer = 0f;
            }
            else
            {
                timeIntervalInterstitial_enabled = false;
                timeIntervalInterstitial_timer = 0;
            }
            AdServerProperty? tapIntervalProps = FindScreenAdProperties("tap");
            if (tapIntervalProps != null)
            {
                tapIntervalInterstitial_enabled = true;
                tapIntervalInterstitial_props = tapIntervalProps.Value;
                tapIntervalInterstitial_taps = 0;
            }
            else
            {
                tapIntervalInterstitial_enabled = false;
                tapIntervalInterstitial_taps = 0;
            }

            
        }
        private static IEnumerator LoadHotLinkIcon(string link)
        {
            if (string.IsNullOrEmpty(link) == false)
            {
                WWW www = new WWW(link);
                while (!www.isDone)
                {
                    yield return null;
                }
                if (string.IsNullOrEmpty(www.error))
                {
                    AdServerUtils.LogInfo_E("Save lasthotlink "+link);
                    PlayerPrefs.SetString("AdServerLastHotLink", link);
                    Texture2D icon = www.texture;
                    File.WriteAllBytes(localIconFile, icon.EncodeToPNG());

                    EVENT("AdServerNewHotLinkLoaded");
                }
                else
                    AdServerUtils.LogInfo_E("cant load icon from " + link);
            }
            else
                AdServerUtils.LogWarning_E("cant load icon from empty link");
        }
        private static IEnumerator LoadHotLinkIconFromLocal(Action<Texture2D> onLoadIcon)
        {
            Texture2D result = null;
            try {
                if (!File.Exists(localIconFile))
                {
                    Texture2D packed = Resources.Load(PACKED_HOTLINK_ICON_RESOURCE) as Texture2D;
                    if (packed == null)
                    {
                        AdServerUtils.LogError("Can't find packed hot link icon. Generate packed file in editor.");
                        yield break;
                    }
                    File.WriteAllBytes(localIconFile, packed.EncodeToPNG());
                }
                WWW www = new WWW("file://" + (Application.platform == RuntimePlatform.WindowsEditor ? "/" : string.Empty) + localIconFile);
                while (!www.isDone)
                {
                    yield return null;
                }
                if (string.IsNullOrEmpty(www.error))
                {
                    result = www.texture;
                }
                else
                    AdServerUtils.LogError("Error load local hot link icon. " + www.error);
            }
            finally {
                if (onLoadIcon != null)
                    onLoadIcon(result);

            }
        }
    }
}
