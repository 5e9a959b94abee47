/*
 * Builds the Android ad stack: a listener GameObject, the proxy read from the current Unity
 * activity's "proxy" field, and lazily created, cached providers for each ad format. The
 * autopreload bitmask enables autopreload for video and interstitial and creates those providers
 * at once.
 */
using Advertising.AdSDK;
using Advertising.Enums;
using Advertising.Interfaces;
using UnityEngine;

namespace Advertising.Controllers
{
    public class AdSDKController : IAdvertiseController
    {
        private readonly AdSDKListener _sdkListener;
        private readonly AndroidJavaObject _proxy;

        private IAdvertiseProvider _videoAd;
        private IAdvertiseProvider _interstitalAd;
        private IBannerProvider _bannerAd;
        private INativeProvider _nativeAd;

        private bool _autoPreloadVideo;
        private bool _autoPreloadInterstitial;

        public AdSDKController(int autopreload)
        {
            _sdkListener = new GameObject().AddComponent<AdSDKListener>();
            var unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            var activity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");
            _proxy = activity.Get<AndroidJavaObject>("proxy");
            
            new Extentons.Utils.CrashHandler(_sdkListener);
            
            // Example: autopreload 3 sets both bits, while 2 selects only video.
            if ((autopreload & AutoPreload.Video) > 0)
            {
                // The flag must be set before Video() because the provider is cached on first
                // creation; in the reverse order its autopreload would stay false.
                _autoPreloadVideo = true;
                Video();
            }
            
            if ((autopreload & AutoPreload.Interstitial) > 0)
            {
                _autoPreloadInterstitial = true;
                Interstitial();
            }
        }

        public IAdvertiseProvider Video()
        {
            // Later calls return the same instance, so the autopreload value from the first call
            // sticks.
            return _videoAd ?? (_videoAd = new AdSDKVideoProvider(_proxy, _sdkListener, _autoPreloadVideo));
        }

        public IAdvertiseProvider Interstitial()
        {
            return _interstitalAd ?? (_interstitalAd = new AdSDKInterstitialProvider(_proxy, _sdkListener, _autoPreloadInterstitial));
        }

        public IBannerProvider Banner()
        {
            return _bannerAd ?? (_bannerAd = new AdSDKBannerProvider(_proxy));
        }

        public INativeProvider Native()
        {
            return _nativeAd ?? (_nativeAd = new AdSDKNativeProvider(_proxy));
        }

        public void showAppwall(string title)
        {
            // Calls a static method on the proxy's class rather than on the instance.
            _proxy.CallStatic("showAppwall", title);
        }
    }
}
