/*
 * Maps the shared banner interface onto Appodeal's global banner calls. No state is kept, and
 * height is reported as 0 for every call.
 */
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
                    Appodeal.show(Appodeal.BANNER_BOTTOM);
                    break;
                case BannerPosition.HorizontalTopCenter:
                    Appodeal.show(Appodeal.BANNER_TOP);
                    break;
                // Vertical positions fall through with no call, so they show nothing.
                case BannerPosition.VerticalLeftCenter:
                    break;
                case BannerPosition.VerticalRightCenter:
                    break;
            }
            
        }

        public void Hide()
        {
            Appodeal.hide(Appodeal.BANNER);
        }

        /// <summary>
        /// Destroy makes the same hide call as Hide.
        /// </summary>
        public void Destroy()
        {
            Appodeal.hide(Appodeal.BANNER);
        }

        public int GetBannerHeight()
        {
            return 0;
        }
    }
}
