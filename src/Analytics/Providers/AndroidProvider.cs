/*
 * Forwards analytics calls to static methods of the Java class "sdk.Analytics" through a static
 * bridge, turning dictionary payloads into a JSON string first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Analytics.Interfaces;
using Extentons.Bridge;

namespace Analytics.Providers
{
    public class AndroidProvider : IAnalyticsProvider
    {
        private readonly INativeBridge _analytics;

        public AndroidProvider()
        {
            _analytics = new AndroidStaticBridge("sdk.Analytics");
        }
        public void SendConversion()
        {
            _analytics.Invoke("sendConversion");
        }

        public void SendEvent(string eventName)
        {
            _analytics.Invoke("sendEvent", eventName);
        }

        public void SendEventJson(string eventName, Dictionary<string, object> node)
        {
            _analytics.Invoke("sendEventJson", eventName, FromDictionaryToJson(node));
        }

        private string FromDictionaryToJson(Dictionary<string, object> dictionary)
        {
            // Nested dictionaries become JSON objects by recursion. Every other value becomes a
            // quoted string with backslashes and quotes escaped, and a null value becomes an empty
            // string. Example: a=1 and b={c=x"y} give {"a":"1","b":{"c":"x\"y"}}.
            var keyValues = dictionary.Select(kvp =>
                {
                    if (kvp.Value is Dictionary<string, object> dn)
                    {
                        var value = dn != null ? FromDictionaryToJson(dn) : kvp.Value.ToString();
                        return string.Format("\"{0}\":{1}", kvp.Key, value);
                    }

                    return string.Format("\"{0}\":\"{1}\"", kvp.Key, Convert.ToString(kvp.Value).Replace("\\", "\\\\").Replace("\"", "\\\""));
                })
                .ToArray();
            return "{" + string.Join(",", keyValues) + "}";
        }
    }
}
