/*
 * Wraps the Android banner object returned by the proxy's "initBanner" call in a bridge and
 * forwards each banner command to it by method name, keeping no state on this side.
 */
using Advertising.Enums;
using Advertising.Interfaces;
using Extentons.Bridge;
using UnityEngine;

namespace Advertising.AdSDK
{
    public class AdSDKBannerProvider: IBannerProvider
    {
        private readonly INativeBridge _bridge;

        public AdSDKBannerProvider(AndroidJavaObject proxy)
        {
            _bridge = new AndroidBridge(proxy.Call<AndroidJavaObject>("initBanner"));
        }
        
        /// <summary>
        /// The position enum crosses the bridge as its integer value, so the native side must use
        /// the same numbering.
        /// </summary>
        public void Show(BannerPosition position, int scene = 0)
        {
            _bridge.Invoke("show", (int)position, scene);
        }

        public void Hide()
        {
            _bridge.Invoke("hide");
        }

        public void Destroy()
        {
            _bridge.Invoke("destroy");
        }

        public int GetBannerHeight()
        {
            return _bridge.Invoke<int>("getBannerHeightPX");
        }
    }
}
