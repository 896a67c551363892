/*
 * Forwards analytics calls to Unity Analytics: events become custom events, purchases become
 * transactions, and birth year and gender become user attributes. Initialize does nothing, and
 * each LogEvent overload ends in a single CustomEvent call with a dictionary of its parameters.
 */
using UnityEngine.Analytics;
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Zalvevex.Common
{
    public class UnityAnalyticsProvider : AnalyticsProvider
    {
        protected string _id = "unityAnalytics";

        public override string Id
        {
            get { return _id; }
        }

        public override void Initialize()
        {
        }

        public override void SetBirthYear(int age)
        {
            Analytics.SetUserBirthYear(age);
        }

        public override void SetGender(string gender)
        {
            Gender genderValue;
            // Only the lowercase enum names match, and the match is case-sensitive: "male" gives
            // Male, while "Male" or null falls through to Unknown.
            if (gender == Gender.Male.ToString().ToLower())
            {
                genderValue = Gender.Male;
            }
            else if (gender == Gender.Female.ToString().ToLower())
            {
                genderValue = Gender.Female;
            }
            else
            {
                genderValue = Gender.Unknown;
            }
            Analytics.SetUserGender(genderValue);
        }

        public override void LogEvent(string evt)
        {
            // An empty dictionary is passed, rather than none, for events without parameters.
            Analytics.CustomEvent(evt, new Dictionary<string, object>());
        }

        public override void LogEvent(string evt, string paramKey, string paramValue)
        {
            Analytics.CustomEvent(evt, new Dictionary<string, object>() { { paramKey, paramValue } });
        }

        public override void LogEvent(string evt, string paramKey, object paramValue)
        {
            Analytics.CustomEvent(evt, new Dictionary<string, object>() { { paramKey, paramValue } });
        }

        public override void LogEvent(string evt, Dictionary<string, object> parameters)
        {
            Analytics.CustomEvent(evt, parameters);
        }

        public override void LogInAppPurchase(string evt, string transId, string productId, double price, string currancyCode, string recipt = null, string signature = null)
        {
            // The price goes through Convert.ToDecimal, so 0.99 becomes 0.99m; the event name and
            // transaction id are not sent.
            Analytics.Transaction(productId, Convert.ToDecimal(price), currancyCode, recipt, signature);
        }
    }
}
