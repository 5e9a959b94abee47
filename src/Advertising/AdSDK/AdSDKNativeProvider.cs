/*
 * Forwards native-ad commands by name to the object in the proxy's "nativeAd" field; the loaded
 * ads, their current index and their JSON all live on the Android side.
 */
using Advertising.Interfaces;
using Extentons.Bridge;
using UnityEngine;

namespace Advertising.AdSDK
{
    public class AdSDKNativeProvider : INativeProvider
    {
        private readonly INativeBridge _bridge;

        public AdSDKNativeProvider(AndroidJavaObject proxy)
        {
            _bridge = new AndroidBridge(proxy.Get<AndroidJavaObject>("nativeAd"));
        }

        public void LoadMore()
        {
            _bridge.Invoke("loadMore");
        }

        public int Total()
        {
            return _bridge.Invoke<int>("getTotalCount");
        }

        public string GetCurrentJSON()
        {
            return _bridge.Invoke<string>("getCurrentJSON");
        }

        public int GetCurrentIndex()
        {
            return _bridge.Invoke<int>("getCurrentIndex");
        }

        /// <summary>
        /// The index is passed as given to the native side, as with SendImpression.
        /// </summary>
        public void SendClick(int index)
        {
            _bridge.Invoke("sendClick", index);
        }

        public void SendImpression(int index)
        {
            _bridge.Invoke("sendImpression", index);
        }

        public void Clean()
        {
            _bridge.Invoke("clean");
        }

        /// <summary>
        /// Returns whatever boolean the native method reports for the package name.
        /// </summary>
        public bool IsPackageExists(string package)
        {
            return _bridge.Invoke<bool>("isPackageExists", package);
        }
    }
}
