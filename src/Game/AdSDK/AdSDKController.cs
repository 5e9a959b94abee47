using System;
using Advertising;
using Advertising.Enums;
using UnityEngine;

namespace Game.AdSDK
{
    /// <summary>
    /// The scene's access to the ads. The ad SDK is started once a launch and kept across scene loads.
    /// </summary>
    public class AdSDKController : MonoBehaviour
    {
        public static AdSDKController Instance;
        private static AdvertiseManager _manager;

        [SerializeField] private int m_autopreload;
        [SerializeField] private string m_key;

        private void Awake()
        {
            Instance = this;
            if (_manager == null)
            {
                _manager = new AdvertiseManager(m_autopreload, m_key);
            }
        }

        public bool IsVideoReady()
        {
            return _manager.Controller.Video().IsReady();
        }

        public void ShowVideo(Action<Result> onShowResult)
        {
            _manager.Controller.Video().Show(onShowResult);
        }
    }
}
