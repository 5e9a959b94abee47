using AppodealAds.Unity.Api;

namespace Advertising.AppoD
{
    public class AppodealInterstitialProvider : AppodealFullscreenAdvertiseProvider
    {
        public AppodealInterstitialProvider(AppodealListener sdk, bool autopreload) :
            base(3, autopreload)
        {
            sdk.OnInterstitialShowResult = OnShowResult;
            sdk.OnInterstitialStateChange = OnStateChange;
        }
    }
}
