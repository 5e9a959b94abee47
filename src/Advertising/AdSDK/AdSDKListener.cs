using System;
using UnityEngine;

namespace Advertising.AdSDK
{
    /// <summary>
    /// The object that the phone's ad SDK sends its states to by UnitySendMessage:
    /// "READY", "FAIL", "REWARD" or "SHOWED".
    /// </summary>
    public class AdSDKListener : MonoBehaviour
    {
        public Action<string> OnVideoStateChange;
        public Action<string> OnInterstitalStateChange;

        private void Awake()
        {
            gameObject.name = "AdSDKListener";
            DontDestroyOnLoad(gameObject);
        }

        public void OnVideoState(string state)
        {
            if (OnVideoStateChange != null) OnVideoStateChange(state);
        }

        public void OnInterstitialState(string state)
        {
            if (OnInterstitalStateChange != null) OnInterstitalStateChange(state);
        }
    }
}
