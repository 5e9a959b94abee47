/*
 * Chooses the ad backend once: the Android SDK controller on Android and Appodeal elsewhere, where
 * the key is used; autopreload is an AutoPreload bitmask.
 */
using Advertising.Controllers;
using Advertising.Interfaces;
using UnityEngine;

namespace Advertising
{
    public class AdvertiseManager
    {
        public readonly IAdvertiseController Controller;

        public AdvertiseManager(int autopreload = 0, string key = "")
        {
            Controller = Application.platform == RuntimePlatform.Android
                ? new AdSDKController(autopreload)
                : new AppodealController(key, autopreload);
        }
    }
}
