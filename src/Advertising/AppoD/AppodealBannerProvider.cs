using Advertising.Enums;
using Advertising.Interfaces;
using AppodealAds.Unity.Api;

namespace Advertising.AppoD
{
    public class AppodealBannerProvider : IBannerProvider
    {
        public void Show(BannerPosition position, int scene = 0)
        {
            switch (position)
            {
                case BannerPosition.HorizontalBottomCenter:
                    AppodealAds.Unity.Api.Appodeal.show(8);
                    break;
                case BannerPosition.HorizontalTopCenter:
                    AppodealAds.Unity.Api.Appodeal.show(16);
                    break;
                case BannerPosition.VerticalLeftCenter:
                    break;
                case BannerPosition.VerticalRightCenter:
                    break;
            }
            
        }

        public void Hide()
        {
            AppodealAds.Unity.Api.Appodeal.hide(4);
        }

        public void Destroy()
        {
            AppodealAds.Unity.Api.Appodeal.hide(4);
        }

        public int GetBannerHeight()
        {
            return 0;
        }
    }
}
