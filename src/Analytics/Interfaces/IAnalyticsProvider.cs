/*
 * An analytics backend: a conversion, a named event, or one carrying nested values.
 */
using System.Collections.Generic;

namespace Analytics.Interfaces
{
    public interface IAnalyticsProvider
    {
        void SendConversion();
        void SendEvent(string eventName);
        void SendEventJson(string eventName, Dictionary<string, object> node);
    }
}
