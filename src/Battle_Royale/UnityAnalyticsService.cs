/*
 * Sends custom events through Unity Analytics. An event with a non-empty parameter carries it
 * under the key "param"; otherwise the event is sent with no data. Purchase records nothing.
 */
using System.Collections.Generic;

namespace Battle_Royale
{
    public class UnityAnalyticsService : BaseObj, IAnalyticsService
    {
        public void Event(string eventName)
        {
            Event(eventName, string.Empty);
        }

        public void Event(string eventName, string eventParam)
        {
            // A null or empty parameter, including the empty string from the one-argument
            // overload, sends the bare event.
            if (string.IsNullOrEmpty(eventParam))
            {
                UnityEngine.Analytics.Analytics.CustomEvent(eventName);
            }
            else
            {
                UnityEngine.Analytics.Analytics.CustomEvent(eventName, new Dictionary<string, object>
                { { "param", eventParam } });
            }
        }

        public void Purchase(string currency, string revenue)
        {
        }

        public void Flush()
        {
            UnityEngine.Analytics.Analytics.FlushEvents();
        }
    }
}
