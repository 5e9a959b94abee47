/*
 * Binds the Appodeal fullscreen base to the rewarded video type and points the listener's video
 * delegates at it, replacing earlier handlers.
 */
using AppodealAds.Unity.Api;

namespace Advertising.AppoD
{
    public class AppodealRewardedVideoProvider : AppodealFullscreenAdvertiseProvider
    {
        public AppodealRewardedVideoProvider(AppodealListener sdk, bool autopreload) :
            base(Appodeal.REWARDED_VIDEO, autopreload)
        {
            sdk.OnVideoShowResult = OnShowResult;
            sdk.OnVideoStateChange = OnStateChange;
        }
    }
}
