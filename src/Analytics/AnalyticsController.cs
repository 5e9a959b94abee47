/*
 * Picks the Android bridge provider on Android and the AppMetrica provider elsewhere, forwards
 * events to it, and counts constructions in PlayerPrefs to send a conversion on every third one.
 */
using System.Collections.Generic;
using Analytics.Interfaces;
using Analytics.Providers;
using UnityEngine;

namespace Analytics
{
    public class AnalyticsController
    {
        private readonly IAnalyticsProvider _provider;
        
        public AnalyticsController()
        {
            _provider = Application.platform == RuntimePlatform.Android
                ? new AndroidProvider()
                : new IOSProvider();
            SendConversion();
        }

        public void SendEvent(string eventName)
        {
            _provider.SendEvent(eventName);
        }

        public void SendEvent(string eventName, Dictionary<string, object> node)
        {
            _provider.SendEventJson(eventName, node);
        }

        private void SendConversion()
        {
            // The counter persists through PlayerPrefs: 0 becomes 1, then 2, and on reaching 3 the
            // conversion is sent and the counter is reset to 0.
            Conversions++;
            if (Conversions == 3)
            {
                _provider.SendConversion();
                Conversions = 0;
            }
        }
        
        private static int Conversions
        {
            get { return PlayerPrefs.GetInt("conversions", 0); }
            set { PlayerPrefs.SetInt("conversions", value); }
        }
    }
}
