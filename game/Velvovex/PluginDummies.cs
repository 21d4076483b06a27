/*
 * Static holders that report which ad plugins the project has, with AdBuddiz, Chartboost and MoPub
 * answering yes, and hand out the AdBuddiz, Chartboost and AdMob helpers. Each helper is created
 * and inited lazily on first access and then reused. AppSponsor's helper answers every
 * interstitial request by calling back false at once.
 */
using System;

namespace Velvovex
{
    /// <summary>
    /// Which ad plugins the project holds, and their helpers, each made and inited on first use.
    /// </summary>
    public static class AdBuddizChartboostInterstitialDummy
    {
        private static AdBuddizInterstititalHelper adBuddizHelper;
        private static ChartboostInterstititalHelper chartBoostHelper;

        public static bool HasAdBuddiz { get { return true; } }
        public static bool HasChartboost { get { return true; } }

        public static AdBuddizInterstititalHelper AdBuddizHelper
        {
            get
            {
                // Init runs once, on the first read of the property; later reads return the same
                // helper without initing it again.
                if (adBuddizHelper == null)
                {
                    adBuddizHelper = new AdBuddizInterstititalHelper();
                    adBuddizHelper.Init();
                }
                return adBuddizHelper;
            }
        }

        public static ChartboostInterstititalHelper ChartBoostHelper
        {
            get
            {
                if (chartBoostHelper == null)
                {
                    chartBoostHelper = new ChartboostInterstititalHelper();
                    chartBoostHelper.Init();
                }
                return chartBoostHelper;
            }
        }
    }

    public static class AdMobDummy
    {
        private static AdMobDummyHelper adMobPlugin;

        public static AdMobDummyHelper AdMobPlugin
        {
            get
            {
                // Same lazy pattern: the AdMob helper is made and inited on first read only.
                if (adMobPlugin == null)
                {
                    adMobPlugin = new AdMobDummyHelper();
                    adMobPlugin.Init();
                }
                return adMobPlugin;
            }
        }
    }

    public static class MoPubDummy
    {
        public static bool HasMoPubPlugin { get { return true; } }
    }

    /// <summary>
    /// AppSponsor is not in the project: its interstitial reports false at once.
    /// </summary>
    public static class AppSponsorDummy
    {
        public class AppSponsorHelper
        {
            public void OpenInterstitial(Action<bool> onClose)
            {
                // A null callback is skipped; otherwise it is called with false before
                // OpenInterstitial returns.
                if (onClose != null)
                    onClose(false);
            }
        }

        /// <summary>
        /// One shared helper, created when the class is first used.
        /// </summary>
        public static readonly AppSponsorHelper AppSponsorPlugin = new AppSponsorHelper();
    }
}
