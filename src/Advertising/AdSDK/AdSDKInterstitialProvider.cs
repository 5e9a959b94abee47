/*
 * Binds the shared fullscreen state machine to the native object from "initInterstitial" and
 * routes the listener's interstitial state strings to ListenState.
 */
using Extentons.Bridge;
using UnityEngine;

namespace Advertising.AdSDK
{
    public class AdSDKInterstitialProvider : AdSDKFullscreenAdveriseProvider
    {
        public AdSDKInterstitialProvider(AndroidJavaObject proxy, AdSDKListener sdk, bool autopreload) : 
            base(new AndroidBridge(proxy.Call<AndroidJavaObject>("initInterstitial")), sdk, autopreload)
        {
            // Assignment replaces any earlier handler, so only the latest provider hears these
            // events.
            sdk.OnInterstitalStateChange = ListenState;
        }
    }
}
