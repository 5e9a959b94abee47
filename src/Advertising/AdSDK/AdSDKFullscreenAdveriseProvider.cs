/*
 * Drives one Android fullscreen ad type through a small state machine. Native state strings arrive
 * in ListenState, which moves the state to Ready or NotReady and resolves any pending preload
 * callback. Show reports NoAdvertise unless the state is Ready. A shown ad's result is settled by
 * timers run on the listener: a 5-second fail timer races a success timer started by the native
 * "SHOWED" or "REWARD" signal, and whichever finishes first consumes the stored callback. With
 * autopreload set, manual Preload is refused and a reload is scheduled after each show and after
 * each failed load.
 */
using System;
using System.Collections;
using Advertising.Enums;
using Advertising.Interfaces;
using Extentons.Bridge;
using UnityEngine;

namespace Advertising.AdSDK
{
    public class AdSDKFullscreenAdveriseProvider: IAdvertiseProvider
    {
        protected readonly INativeBridge _bridge;
        
        private AdState _currentState;
        private Action<Result> _preloadAction;
        /// <summary>
        /// Cleared by whichever timer fires first, so the show callback runs at most once per show.
        /// </summary>
        private Action<Result> _onShowResult;
        
        private readonly bool _autopreload;
        private readonly AdSDKListener _sdk;

        public AdSDKFullscreenAdveriseProvider(INativeBridge bridge, AdSDKListener sdk, bool autopreload)
        {
            _bridge = bridge;
            _sdk = sdk;
            _autopreload = autopreload;
            
            // Starting as Loading means a Preload issued before the first READY or FAIL arrives is
            // answered with GlobalError.
            _currentState = AdState.Loading;
        }

        private IEnumerator DismissTimer(float time)
        {
            yield return new WaitForSeconds(time);
            if (_onShowResult != null) _onShowResult(Result.Success);
            _onShowResult = null;
        }
        
        private IEnumerator FailTimer(float time)
        {
            yield return new WaitForSeconds(time);
            if (_onShowResult != null) _onShowResult(Result.Fail);
            _onShowResult = null;
        }
        
        private IEnumerator PreloadAfterShow()
        {
            yield return new WaitForSeconds(5f);
            _Preload();
        }
        
        public void Show(Action<Result> onShowResult)
        {
            if (_currentState != AdState.Ready)
            {
                if (onShowResult != null) onShowResult(Result.NoAdvertise);
                return;   
            }
            
            _currentState = AdState.Idle;
            _onShowResult = onShowResult;
            // Example: SHOWED at 1 s starts a 2-second timer that reports Success at 3 s, before
            // this timer's Fail at 5 s; SHOWED at 4 s would finish at 6 s, so Fail wins.
            _sdk.StartCoroutine(FailTimer(5f));
            // Five seconds after showing, a new load starts; the Idle state set above is what lets
            // _Preload proceed.
            if (_autopreload) _sdk.StartCoroutine(PreloadAfterShow());
            _bridge.Invoke("showAd");
        }

        public void Preload(Action<Result> onPreloadResult)
        {
            // Manual preload is refused while autopreload owns loading.
            if (_autopreload)
            {
                if (onPreloadResult != null) onPreloadResult(Result.GlobalError);
                return;
            }
            
            if (IsNotInternetConnection())
            {
                if (onPreloadResult != null) onPreloadResult(Result.NoInternet);
                return;
            }
            
            _preloadAction = onPreloadResult;
            _Preload();
        }

        private void _Preload()
        {
            // A load that is already running or finished is not restarted; the stored callback
            // gets GlobalError and is cleared.
            if (_currentState == AdState.Loading || _currentState == AdState.Ready)
            {
                if (_preloadAction != null) _preloadAction(Result.GlobalError);
                _preloadAction = null;
                return;
            }
            
            _currentState = AdState.Loading;
            _bridge.Invoke("preloadAd");
        }

        public bool IsReady()
        {
            return _currentState == AdState.Ready;
        }

        public AdState GetState()
        {
            return _currentState;
        }

        protected void ListenState(string state)
        {
            switch (state)
            {
                case "READY":
                    SwitchState(AdState.Ready);
                    break;
                case "FAIL":
                    SwitchState(AdState.NotReady);
                    break;
                case "REWARD":
                    _sdk.StartCoroutine(DismissTimer(0.01f));
                    break;
                case "SHOWED":
                    _sdk.StartCoroutine(DismissTimer(2f));
                    break;
                default:
                    // Any state string other than the four handled ones throws.
                    throw new InvalidOperationException("Check Listener");
            }
        }

        private void SwitchState(AdState state)
        {
            _currentState = state;
            
            if (_currentState == AdState.NotReady)
                if (_autopreload) _sdk.StartCoroutine(Autopreload());
            
            // A pending preload callback gets Success only for Ready and Fail otherwise, then it
            // is cleared so it runs once.
            if (_preloadAction == null) return;
            _preloadAction(_currentState == AdState.Ready ? Result.Success : Result.Fail);
            _preloadAction = null;
        }
        private IEnumerator Autopreload()
        {
            // Waits 20 seconds and retries only if no other load has changed the state in the
            // meantime.
            yield return new WaitForSeconds(20f);
            if (_currentState == AdState.NotReady)
                _Preload();
        }

        private static bool IsNotInternetConnection()
        {
            return Application.internetReachability == NetworkReachability.NotReachable;
        }
    }
}
