using System;
using UnityEngine;

namespace Advertising.AppoD
{
    public class AppodealListener: MonoBehaviour, AppodealAds.Unity.Common.IRewardedVideoAdListener, AppodealAds.Unity.Common.IInterstitialAdListener
    {
        private static AppodealListener _instanceSdk;
        
        public Action<Enums.AdState> OnVideoStateChange;
        public Action<Enums.Result> OnVideoShowResult;

        public Action<Enums.AdState> OnInterstitialStateChange;
        public Action<Enums.Result> OnInterstitialShowResult;
        
        public void Awake()
        {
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
                AppodealAds.Unity.Api.Appodeal.onResume();
            }
        }
        
        #region IRewardedVideoAdListener

        public void onRewardedVideoLoaded(bool precache)
        {
            if (OnVideoStateChange == null) return;
            OnVideoStateChange(Enums.AdState.Ready);
        }

        public void onRewardedVideoFailedToLoad()
        {
            if (OnVideoStateChange == null) return;
            OnVideoStateChange(Enums.AdState.NotReady);
        }

        public void onRewardedVideoShown()
        {
        }

        public void onRewardedVideoFinished(double amount, string name)
        {
            if (OnVideoShowResult == null) return;
            OnVideoShowResult(Enums.Result.Success);
        }

        public void onRewardedVideoClosed(bool finished)
        {
            if (OnVideoShowResult == null) return;
            OnVideoShowResult(Advertising.Enums.Result.Fail);
        }

        #endregion

        #region IInterstitalListener

        public void onInterstitialLoaded(bool isPrecache)
        {
            if (OnInterstitialStateChange == null) return;
            OnInterstitialStateChange(Enums.AdState.Ready);
        }

        public void onInterstitialFailedToLoad()
        {
            if (OnInterstitialStateChange == null) return;
            OnInterstitialStateChange(Enums.AdState.NotReady);
        }

        public void onInterstitialShown()
        {
        }

        public void onInterstitialClosed()
        {
            if (OnInterstitialShowResult == null) return;
            OnInterstitialShowResult(Advertising.Enums.Result.Success);
        }

        public void onInterstitialClicked()
        {
        }

        #endregion
    }
}
