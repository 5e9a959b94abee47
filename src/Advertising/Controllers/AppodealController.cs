/*
 * Configures and initializes the Appodeal SDK for interstitial, banner and rewarded video, then
 * registers one shared listener for video and interstitial callbacks. It builds all three
 * providers right away so their constructors attach to the listener's delegates. Autopreload bits
 * map onto Appodeal's autocache for each type, and banners are always autocached.
 */
using Advertising.AppoD;
using Advertising.Enums;
using Advertising.Interfaces;
using AppodealAds.Unity.Api;
using UnityEngine;

namespace Advertising.Controllers
{
    public class AppodealController: IAdvertiseController
    {
        private readonly AppodealListener _sdkListener;

        private IAdvertiseProvider _videoAd;
        private IAdvertiseProvider _interstitalAd;
        private IBannerProvider _bannerAd;
        
        private bool _autoPreloadVideo;
        private bool _autoPreloadInterstitial;

        public AppodealController(string key, int autopreload)
        {
            _sdkListener = new GameObject().AddComponent<AppodealListener>();
            
            // Example: autopreload 1 autocaches interstitials only, and the same flags make the
            // matching providers refuse manual Preload.
            _autoPreloadVideo = (autopreload & AutoPreload.Video) > 0;
            _autoPreloadInterstitial = (autopreload & AutoPreload.Interstitial) > 0;

            Appodeal.setAutoCache(Appodeal.REWARDED_VIDEO, _autoPreloadVideo);
            Appodeal.setAutoCache(Appodeal.INTERSTITIAL, _autoPreloadInterstitial);
            Appodeal.setAutoCache(Appodeal.BANNER, true);

            Appodeal.setTabletBanners(true);
            Appodeal.setBannerAnimation(false);
            Appodeal.setBannerBackground(false);
            
            Appodeal.disableLocationPermissionCheck();
            // Excludes one ad network, by name, from loading.
            Appodeal.disableNetwork("yandex");

            Appodeal.initialize(key, Appodeal.INTERSTITIAL |
                                 Appodeal.BANNER |
                                 Appodeal.REWARDED_VIDEO);

            Appodeal.setRewardedVideoCallbacks(_sdkListener);
            Appodeal.setInterstitialCallbacks(_sdkListener);
            
            Video();
            Interstitial();
            Banner();
        }

        public IAdvertiseProvider Video()
        {
            return _videoAd ?? (_videoAd = new AppodealRewardedVideoProvider(_sdkListener, _autoPreloadVideo));
        }

        public IAdvertiseProvider Interstitial()
        {
            return _interstitalAd ?? (_interstitalAd = new AppodealInterstitialProvider(_sdkListener, _autoPreloadInterstitial));
        }

        public IBannerProvider Banner()
        {
            return _bannerAd ?? (_bannerAd = new AppodealBannerProvider());
        }

        public INativeProvider Native()
        {
            // This backend has no native ad support, so callers on this path must not call Native.
            throw new System.NotSupportedException();
        }
    }
}
