/*
 * Starts WWW GET or POST requests and waits for them in a coroutine on the shared host from
 * DataSystemUtility. When a request finishes, the response text or the error string goes to
 * exactly one of the two callbacks, and then the request is disposed.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Extensions.DataSystem.TorvavikGameServer
{
    public class Downloader
    {
        public void Get(string url, Action<string> onComplete, Action<string> onError)
        {
            var load = new WWW(url);
            DataSystemUtility.GetMonoClass().StartCoroutine(ActualyLoad(load, onComplete, onError));
        }

        public void Post(string url, WWWForm form, Action<string> onComplete, Action<string> onError)
        {
            var load = new WWW(url, form);
            DataSystemUtility.GetMonoClass().StartCoroutine(ActualyLoad(load, onComplete, onError));
        }

        private static IEnumerator ActualyLoad(WWW loader, Action<string> onComplete, Action<string> onError)
        {
            while (!loader.isDone)
            {
                yield return loader;
            }

            // A null or empty error means success; both callbacks are invoked without a null
            // check, so callers must pass both.
            if (string.IsNullOrEmpty(loader.error))
            {
                onComplete(loader.text);
            }
            else
            {
                onError(loader.error);
            }
            loader.Dispose();
        }
    }
}
