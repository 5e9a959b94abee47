/*
 * Banner places: top or bottom centre, left or right centre.
 */
namespace Advertising.Enums
{
    public enum BannerPosition
    {
        HorizontalBottomCenter,
        HorizontalTopCenter,
        VerticalLeftCenter,
        VerticalRightCenter
    }
}
