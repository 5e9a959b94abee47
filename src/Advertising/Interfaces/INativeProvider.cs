/*
 * Native ads: load more, read the current one as JSON and its index, report clicks and impressions
 * by index, clear them, check installed packages.
 */
namespace Advertising.Interfaces
{
    public interface INativeProvider
    {
        void LoadMore();
        int Total();
        string GetCurrentJSON();
        int GetCurrentIndex();
        void SendClick(int index);
        void SendImpression(int index);
        void Clean();
        bool IsPackageExists(string package);
    }
}
