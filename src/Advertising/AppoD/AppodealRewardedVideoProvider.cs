using AppodealAds.Unity.Api;

namespace Advertising.AppoD
{
    public class AppodealRewardedVideoProvider : AppodealFullscreenAdvertiseProvider
    {
        public AppodealRewardedVideoProvider(AppodealListener sdk, bool autopreload) :
            base(128, autopreload)
        {
            sdk.OnVideoShowResult = OnShowResult;
            sdk.OnVideoStateChange = OnStateChange;
        }
    }
}
