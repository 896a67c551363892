/*
 * Sends analytics to Fabric Answers as custom events and also writes most of them as Crashlytics
 * log lines. Initialize builds a list of event names whose parameterized forms stay out of the
 * Crashlytics log. It must run before any parameterized LogEvent call, since those calls read the
 * list. Unity lifecycle messages add focus, pause and quit records.
 */
using System.Collections.Generic;
using System;

namespace Zalvevex.Common
{
    public class FabricAnswersAnalyticsProvider : AnalyticsProvider
    {
        protected List<string> _excludeEvents;

        protected string _id = "fabricAnwsersAnalytics";

        public override string Id
        {
            get { return _id; }
        }

        public override void Initialize()
        {
            // Exclusion applies only to Crashlytics; Answers still receives these events.
            _excludeEvents = new List<string>();
            _excludeEvents.Add(CommonEvents.DEVICE_SPECS);
            _excludeEvents.Add(CommonEvents.FPS);
            _excludeEvents.Add(CommonEvents.OS_VERSION);
            _excludeEvents.Add(CommonEvents.USER_DEVICE);
            _excludeEvents.Add(SpecificEvents.TRICK_EFFECTIVENESS);
        }

        public override void SetBirthYear(int age)
        {
        }

        public override void SetGender(string gender)
        {
        }

        public override void LogEvent(string evt)
        {
            // The bare form goes to Crashlytics whatever the exclusion list holds.
            Fabric.Answers.Answers.LogCustom(evt);
            Fabric.Crashlytics.Crashlytics.Log(evt);
        }

        public override void LogEvent(string evt, string paramKey, string paramValue)
        {
            Fabric.Answers.Answers.LogCustom(evt, new Dictionary<string, object>() { { paramKey, paramValue } });
            if (!_excludeEvents.Contains(evt))
            {
                // The log line joins the parts with spaces, two after the event name: event
                // "level", key "id" and value "3" give "level  id 3".
                Fabric.Crashlytics.Crashlytics.Log(evt + "  " + paramKey + " " + paramValue);
            }
        }

        public override void LogEvent(string evt, string paramKey, object paramValue)
        {
            Fabric.Answers.Answers.LogCustom(evt, new Dictionary<string, object>() { { paramKey, paramValue } });
            if (!_excludeEvents.Contains(evt))
            {
                Fabric.Crashlytics.Crashlytics.Log(evt + "  " + paramKey + " " + paramValue.ToString());
            }
        }

        public override void LogEvent(string evt, Dictionary<string, object> parameters)
        {
            Fabric.Answers.Answers.LogCustom(evt, parameters);
            if (!_excludeEvents.Contains(evt))
            {
                string temp = string.Empty;
                // Each entry adds "key value ", so {a:1, b:2} under "evt" logs "evt a 1 b 2 " with
                // a trailing space; entry order follows the dictionary's enumeration.
                foreach (string key in parameters.Keys)
                {
                    temp += key + " " + parameters[key].ToString() + " ";
                }
                Fabric.Crashlytics.Crashlytics.Log(evt + " " + temp);
            }

        }

        public override void LogInAppPurchase(string evt, string transId, string productId, double price, string currancyCode, string recipt = null, string signature = null)
        {
            // Only the price, converted to decimal, the currency code and the product id reach
            // Answers; the event name, transaction id, receipt and signature go unused here.
            Fabric.Answers.Answers.LogPurchase((decimal)price, currancyCode, null, null, null, productId);
        }

        /// <summary>
        /// Unity calls this on focus changes; the log records each change, and the key keeps the
        /// latest value.
        /// </summary>
        private void OnApplicationFocus(bool hasFocus)
        {
            Fabric.Crashlytics.Crashlytics.Log("Application has focus: " + hasFocus);
            Fabric.Crashlytics.Crashlytics.SetKeyValue("Application focus", hasFocus.ToString());
        }

        private void OnApplicationQuit()
        {
            LogEvent(CommonEvents.ON_QUIT);
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            Fabric.Crashlytics.Crashlytics.Log("Application is paused: " + pauseStatus);
            Fabric.Crashlytics.Crashlytics.SetKeyValue("Application is paused", pauseStatus.ToString());
        }
    }
}
