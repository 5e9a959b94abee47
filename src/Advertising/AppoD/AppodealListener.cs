/*
 * Receives Appodeal's rewarded-video and interstitial callbacks on one persistent hidden object
 * and translates them into the AdState and Result delegates that the Appodeal providers assign.
 * Each callback checks its delegate for null first, so events that arrive before a provider
 * attaches are dropped.
 */
using System;
using Advertising.Enums;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using UnityEngine;

namespace Advertising.AppoD
{
    public class AppodealListener: MonoBehaviour, IRewardedVideoAdListener, IInterstitialAdListener
    {
        private static AppodealListener _instanceSdk;
        
        public Action<AdState> OnVideoStateChange;
        public Action<Result> OnVideoShowResult;

        public Action<AdState> OnInterstitialStateChange;
        public Action<Result> OnInterstitialShowResult;
        
        public void Awake()
        {
            // The first instance becomes the kept singleton and survives scene loads; any later
            // instance destroys its own GameObject.
            if (_instanceSdk == null)
            {
                _instanceSdk = this;
                gameObject.name = "Appodeal";
                gameObject.hideFlags = HideFlags.HideInHierarchy;
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                Destroy(gameObject);
            }
        }
        
        private void OnApplicationFocus(bool hasFocus)
        {
            if (hasFocus)
            {
                // Notifies Appodeal each time the app regains focus.
                Appodeal.onResume();
            }
        }
        
        #region IRewardedVideoAdListener

        public void onRewardedVideoLoaded(bool precache)
        {
            if (OnVideoStateChange == null) return;
            OnVideoStateChange(AdState.Ready);
        }

        public void onRewardedVideoFailedToLoad()
        {
            if (OnVideoStateChange == null) return;
            OnVideoStateChange(AdState.NotReady);
        }

        public void onRewardedVideoShown()
        {
        }

        /// <summary>
        /// Both finished and closed report to the same delegate; the provider clears its show
        /// callback after the first result, so whichever arrives first decides Success or Fail.
        /// </summary>
        public void onRewardedVideoFinished(double amount, string name)
        {
            if (OnVideoShowResult == null) return;
            OnVideoShowResult(Result.Success);
        }

        public void onRewardedVideoClosed(bool finished)
        {
            if (OnVideoShowResult == null) return;
            OnVideoShowResult(Result.Fail);
        }

        #endregion

        #region IInterstitalListener

        public void onInterstitialLoaded(bool isPrecache)
        {
            if (OnInterstitialStateChange == null) return;
            OnInterstitialStateChange(AdState.Ready);
        }

        public void onInterstitialFailedToLoad()
        {
            if (OnInterstitialStateChange == null) return;
            OnInterstitialStateChange(AdState.NotReady);
        }

        public void onInterstitialShown()
        {
        }

        /// <summary>
        /// Closing an interstitial always counts as Success; no interstitial path reports Fail.
        /// </summary>
        public void onInterstitialClosed()
        {
            if (OnInterstitialShowResult == null) return;
            OnInterstitialShowResult(Result.Success);
        }

        public void onInterstitialClicked()
        {
        }

        #endregion
    }
}
