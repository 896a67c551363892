/*
 * Registers an analytics provider under the identifier "flurryAnalytics" through the
 * AnalyticsProvider overrides; every override body is empty, so calls for initialization, user
 * attributes, events and purchases return without doing anything.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zalvevex.Common
{
    public class FlurryAnalyticsProvider : AnalyticsProvider
    {
        /// <summary>
        /// Private but marked SerializeField, so the value is set in the Unity inspector and saved
        /// with the object.
        /// </summary>
        [SerializeField]
        private string androidApiKey;

        [SerializeField]
        private string iOSApiKey;

        private string apiKey;

        /// <summary>
        /// Backs Id; because the field is protected and not readonly, a subclass can assign a
        /// different identifier.
        /// </summary>
        protected string _id = "flurryAnalytics";
        public override string Id
        {
            get
            {
                return _id;
            }
        }

        public override void Initialize()
        {

        }

        public override void SetBirthYear(int age)
        {

        }

        public override void SetGender(string gender)
        {

        }

        public override void LogEvent(string evt)
        {

        }

        public override void LogEvent(string evt, string paramKey, string paramValue)
        {

        }

        public override void LogEvent(string evt, string paramKey, object paramValue)
        {

        }

        public override void LogEvent(string evt, Dictionary<string, object> parameters)
        {

        }

        public override void LogInAppPurchase(string evt, string transId, string productId, double price, string currancyCode, string recipt = null, string signature = null)
        {

        }
    }
}
