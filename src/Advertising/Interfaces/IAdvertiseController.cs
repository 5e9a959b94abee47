/*
 * Hands out one provider each for video, interstitial, banner and native ads.
 */
namespace Advertising.Interfaces
{
    public interface IAdvertiseController
    {
        IAdvertiseProvider Video();
        IAdvertiseProvider Interstitial();
        IBannerProvider Banner();
        INativeProvider Native();
    }
}
