using Advertising.AppoD;
using Advertising.Enums;
using Advertising.Interfaces;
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
            
            _autoPreloadVideo = (autopreload & AutoPreload.Video) > 0;
            _autoPreloadInterstitial = (autopreload & AutoPreload.Interstitial) > 0;

            AppodealAds.Unity.Api.Appodeal.setAutoCache(128, _autoPreloadVideo);
            AppodealAds.Unity.Api.Appodeal.setAutoCache(3, _autoPreloadInterstitial);
            AppodealAds.Unity.Api.Appodeal.setAutoCache(4, true);

            AppodealAds.Unity.Api.Appodeal.setTabletBanners(true);
            AppodealAds.Unity.Api.Appodeal.setBannerAnimation(false);
            AppodealAds.Unity.Api.Appodeal.setBannerBackground(false);
            
            AppodealAds.Unity.Api.Appodeal.disableLocationPermissionCheck();
            AppodealAds.Unity.Api.Appodeal.disableNetwork("yandex");

            AppodealAds.Unity.Api.Appodeal.initialize(key, 3 | 
                                                           4 |
                                                           128 );

            AppodealAds.Unity.Api.Appodeal.setRewardedVideoCallbacks(_sdkListener);
            AppodealAds.Unity.Api.Appodeal.setInterstitialCallbacks(_sdkListener);
            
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
            throw new System.NotSupportedException();
        }
    }
}
