/*
 * Abstract Unity component that analytics back ends implement, so each provider sits on a
 * GameObject and can receive Unity messages. Id names the provider, and events are logged bare,
 * with one key and value, or with a dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zalvevex.Common
{
    public abstract class AnalyticsProvider : MonoBehaviour
    {
        public abstract string Id { get; }
        public abstract void Initialize();
        public abstract void SetGender(string gender);
        public abstract void SetBirthYear(int age);

        public abstract void LogEvent(string evt);
        public abstract void LogEvent(string evt, string paramKey, string paramValue);
        public abstract void LogEvent(string evt, string paramKey, object paramValue);
        public abstract void LogEvent(string evt, Dictionary<string, object> parameters);
        public abstract void LogInAppPurchase(string evt, string transId, string productId, double price, string currancyCode, string receipt = null, string signature = null);
    }
}
