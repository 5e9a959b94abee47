/*
 * A banner: shown at a position with a scene number, 0 by default, hidden, destroyed, and its
 * height read.
 */
using Advertising.Enums;

namespace Advertising.Interfaces
{
    public interface IBannerProvider
    {
        void Show(BannerPosition position, int scene = 0);
        void Hide();
        void Destroy();
        int GetBannerHeight();
    }
}
