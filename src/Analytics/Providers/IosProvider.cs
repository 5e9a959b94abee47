/*
 * Sends analytics to AppMetrica: a conversion is reported as an event named "conversion", and
 * dictionaries are passed as given, without the JSON conversion the Android provider does.
 */
using System.Collections.Generic;

namespace Analytics.Providers
{
    public class IOSProvider : Interfaces.IAnalyticsProvider
    {
        public void SendConversion()
        {
            AppMetrica.Instance.ReportEvent("conversion");
        }

        public void SendEvent(string eventName)
        {
            AppMetrica.Instance.ReportEvent(eventName);
        }

        public void SendEventJson(string eventName, Dictionary<string, object> node)
        {
            AppMetrica.Instance.ReportEvent(eventName, node);
        }
    }
}
