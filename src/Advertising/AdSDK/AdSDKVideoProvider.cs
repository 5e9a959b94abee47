/*
 * Binds the shared fullscreen state machine to the native object from "initVideo" and feeds it the
 * listener's video state strings.
 */
using Extentons.Bridge;
using UnityEngine;

namespace Advertising.AdSDK
{
    public class AdSDKVideoProvider: AdSDKFullscreenAdveriseProvider
    {
        public AdSDKVideoProvider(AndroidJavaObject proxy, AdSDKListener sdk, bool autopreload) : 
            base(new AndroidBridge( proxy.Call<AndroidJavaObject>("initVideo")), sdk, autopreload)
        {
            // Assignment replaces any earlier handler.
            sdk.OnVideoStateChange = ListenState;
        }
    }
}
