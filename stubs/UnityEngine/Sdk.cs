// Stand-ins for the Appodeal and AppMetrica SDKs and for the Reorderable list attribute of an editor
// package. Appodeal is a plain ad network: cache() marks an ad type loaded and tells its listener on the
// next frame; show() of a loaded type runs its callbacks and clears the mark; the rest is logged.
// AppMetrica logs each event with its values.
using System.Collections.Generic;
using AppodealAds.Unity.Common;
using Newtonsoft.Json;
using UnityEngine;

public class ReorderableAttribute : PropertyAttribute { }

public class AppMetrica
{
    public static AppMetrica Instance { get; } = new AppMetrica();
    public void ReportEvent(string message) { Debug.Log("[appmetrica] " + message); }
    public void ReportEvent(string message, Dictionary<string, object> parameters) { Debug.Log("[appmetrica] " + message + " " + JsonConvert.SerializeObject(parameters)); }
}

namespace AppodealAds.Unity.Common
{
    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoLoaded(bool precache);
        void onRewardedVideoFailedToLoad();
        void onRewardedVideoShown();
        void onRewardedVideoFinished(double amount, string name);
        void onRewardedVideoClosed(bool finished);
    }

    public interface IInterstitialAdListener
    {
        void onInterstitialLoaded(bool isPrecache);
        void onInterstitialFailedToLoad();
        void onInterstitialShown();
        void onInterstitialClosed();
        void onInterstitialClicked();
    }
}

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int INTERSTITIAL = 3, BANNER = 4, BANNER_BOTTOM = 8, BANNER_TOP = 16, REWARDED_VIDEO = 128;
        private static readonly HashSet<int> AutoCache = new HashSet<int>(), Loaded = new HashSet<int>();
        private static IRewardedVideoAdListener _video;
        private static IInterstitialAdListener _interstitial;

        public static void initialize(string appKey, int adTypes)
        {
            Log("initialize", appKey, adTypes);
            foreach (var type in new[] { INTERSTITIAL, BANNER, REWARDED_VIDEO })
                if ((adTypes & type) == type && AutoCache.Contains(type)) cache(type);
        }

        public static void setAutoCache(int adTypes, bool autoCache)
        {
            if (autoCache) AutoCache.Add(adTypes);
            else AutoCache.Remove(adTypes);
        }

        public static void cache(int adTypes)
        {
            Log("cache", adTypes);
            Loaded.Add(adTypes);
            StandIn.Later(() =>
            {
                if (adTypes == REWARDED_VIDEO && _video != null) _video.onRewardedVideoLoaded(false);
                if (adTypes == INTERSTITIAL && _interstitial != null) _interstitial.onInterstitialLoaded(false);
            });
        }

        public static bool isLoaded(int adTypes) { return Loaded.Contains(adTypes); }

        /// <summary>
        /// Every callback, through closing, runs inside show before it returns; the real SDK
        /// reports them later as the user watches and closes the ad.
        /// </summary>
        public static bool show(int adTypes)
        {
            Log("show", adTypes);
            if (!Loaded.Remove(adTypes)) return false;
            if (adTypes == REWARDED_VIDEO && _video != null)
            {
                _video.onRewardedVideoShown();
                _video.onRewardedVideoFinished(1, "reward");
                _video.onRewardedVideoClosed(true);
            }
            if (adTypes == INTERSTITIAL && _interstitial != null)
            {
                _interstitial.onInterstitialShown();
                _interstitial.onInterstitialClosed();
            }
            return true;
        }

        public static void hide(int adTypes) { Log("hide", adTypes); }
        public static void setTabletBanners(bool value) { Log("setTabletBanners", value); }
        public static void setBannerAnimation(bool value) { Log("setBannerAnimation", value); }
        public static void setBannerBackground(bool value) { Log("setBannerBackground", value); }
        public static void disableLocationPermissionCheck() { Log("disableLocationPermissionCheck"); }
        public static void disableNetwork(string network) { Log("disableNetwork", network); }
        public static void onResume() { Log("onResume"); }
        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener) { _video = listener; }
        public static void setInterstitialCallbacks(IInterstitialAdListener listener) { _interstitial = listener; }

        private static void Log(string method, params object[] args) { Debug.Log("[appodeal] " + method + "(" + string.Join(", ", args) + ")"); }
    }
}
