/*
 * Tracks one Appodeal fullscreen ad type by its type constant. Subclasses wire the listener's
 * delegates to OnStateChange and OnShowResult, which resolve the pending preload and show
 * callbacks once each and then clear them. Show proceeds only when the tracked state is Ready,
 * while IsReady asks Appodeal directly, so the two can disagree.
 */
using System;
using Advertising.Enums;
using Advertising.Interfaces;
using AppodealAds.Unity.Api;
using UnityEngine;

namespace Advertising.AppoD
{
    public class AppodealFullscreenAdvertiseProvider: IAdvertiseProvider
    {
        private readonly int _adType;
        private readonly bool _autopreload;
        private Action<Result> _showAction;
        private Action<Result> _preloadAction;
        /// <summary>
        /// It is not set in the constructor, so it holds the enum's default value until the first
        /// state change or Preload.
        /// </summary>
        private AdState _currentState;

        public AppodealFullscreenAdvertiseProvider(int adType, bool autopreload)
        {
            _adType = adType;
            _autopreload = autopreload;
        }

        protected void OnShowResult(Result result)
        {
            Debug.Log("OnStateChange result: " + result);
            // A result with no pending callback is only logged; clearing after the call turns
            // later results for the same show into no-ops.
            if (_showAction == null) return;
            
            _showAction(result);
            _showAction = null;
        }

        protected void OnStateChange(AdState result)
        {
            _currentState = result;
            Debug.Log("OnStateChange _currentState: " + _currentState);
            if (_preloadAction == null) return;
            _preloadAction(_currentState == AdState.Ready ? Result.Success : Result.Fail);
            _preloadAction = null;
        }
        
        public void Show(Action<Result> onShowResult)
        {
            Debug.Log("Show: " + _currentState);
            if (_currentState != AdState.Ready)
            {
                if (onShowResult != null) onShowResult(Result.NoAdvertise);
                
                return;   
            }
            
            // Moving to Idle means a second Show before the next load reports NoAdvertise.
            _currentState = AdState.Idle;
            _showAction = onShowResult;
            Appodeal.show(_adType);
        }

        public void Preload(Action<Result> onPreloadResult)
        {
            Debug.Log("Preload _currentState: " + _currentState);
            
            // Refused with GlobalError when autocache owns loading or when a load is already
            // running or done.
            if (_autopreload || _currentState == AdState.Loading || _currentState == AdState.Ready)
            {
                if (onPreloadResult != null) onPreloadResult(Result.GlobalError);
                return;
            }

            if (IsNotInternetConnection())
            {
                if (onPreloadResult != null) onPreloadResult(Result.NoInternet);
                return;
            }

            _currentState = AdState.Loading;
            _preloadAction = onPreloadResult;
            Appodeal.cache(_adType);
        }

        public bool IsReady()
        {
            return Appodeal.isLoaded(_adType);
        }

        public AdState GetState()
        {
            return _currentState;
        }

        private static bool IsNotInternetConnection()
        {
            return Application.internetReachability == NetworkReachability.NotReachable;
        }
    }
}
