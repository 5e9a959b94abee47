/*
 * Binds the Appodeal fullscreen base to the interstitial ad type and points the listener's
 * interstitial show and state delegates at it, replacing earlier handlers.
 */
using AppodealAds.Unity.Api;

namespace Advertising.AppoD
{
    public class AppodealInterstitialProvider : AppodealFullscreenAdvertiseProvider
    {
        public AppodealInterstitialProvider(AppodealListener sdk, bool autopreload) :
            base(Appodeal.INTERSTITIAL, autopreload)
        {
            sdk.OnInterstitialShowResult = OnShowResult;
            sdk.OnInterstitialStateChange = OnStateChange;
        }
    }
}
