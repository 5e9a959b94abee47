/*
 * Bit flags for the controllers' autopreload argument: combine them with | (3 selects both) and
 * test them with &.
 */
namespace Advertising.Enums
{
    public static class AutoPreload
    {
        public static readonly int Interstitial = 1;
        public static readonly int Video = 2;
    }
}
