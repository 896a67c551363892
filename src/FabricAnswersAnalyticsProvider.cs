/*
 * Registers an analytics provider under the identifier "fabricAnwsersAnalytics"; all of its
 * AnalyticsProvider overrides have empty bodies, so initialization, gender, birth year, event and
 * purchase calls have no effect.
 */
using System.Collections.Generic;
using Zalvevex.Common;
using UnityEngine;

namespace Zalvevex
{
    public class FabricAnswersAnalyticsProvider : AnalyticsProvider
    {
        /// <summary>
        /// Returned unchanged by Id; a subclass may reassign this protected field to report a
        /// different identifier.
        /// </summary>
        protected string _id = "fabricAnwsersAnalytics";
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
