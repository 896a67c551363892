// Stand-in for the Fabric SDK (Answers analytics and the Crashlytics log): nothing is sent; the
// custom events, purchases, log lines and keys are recorded in static lists that tests read, and
// each Answers event writes a log line.
using System.Collections.Generic;
using UnityEngine;

namespace Fabric.Answers
{
    /// <summary>One recorded Answers event: a custom event, or a purchase (Name "Purchase").</summary>
    public class AnswersEvent
    {
        public string Name;
        public Dictionary<string, object> Attributes;
        public decimal? Price;
        public string Currency;
        public string ItemId;
    }

    public static class Answers
    {
        static Answers() { EngineLoop.Resetting += () => Events.Clear(); }

        /// <summary>Host and test side (not part of the SDK): the events logged, in order.</summary>
        public static readonly List<AnswersEvent> Events = new List<AnswersEvent>();

        public static void LogCustom(string eventName, Dictionary<string, object> customAttributes = null)
        {
            Events.Add(new AnswersEvent
            {
                Name = eventName,
                Attributes = customAttributes == null ? new Dictionary<string, object>() : new Dictionary<string, object>(customAttributes)
            });
            Debug.Log("Fabric Answers: " + eventName + UnityEngine.Analytics.Analytics.Describe(customAttributes));
        }

        public static void LogPurchase(decimal? price, string currency, bool? success, string itemName, string itemType, string itemId)
        {
            Events.Add(new AnswersEvent
            {
                Name = "Purchase",
                Attributes = new Dictionary<string, object>(),
                Price = price,
                Currency = currency,
                ItemId = itemId
            });
            Debug.Log("Fabric Answers: purchase " + itemId + " " + price + " " + currency);
        }
    }
}

namespace Fabric.Crashlytics
{
    public static class Crashlytics
    {
        static Crashlytics() { EngineLoop.Resetting += () => { Logs.Clear(); Keys.Clear(); }; }

        /// <summary>Host and test side (not part of the SDK): the log lines, in order.</summary>
        public static readonly List<string> Logs = new List<string>();

        /// <summary>Host and test side (not part of the SDK): the keys set, with their last value.</summary>
        public static readonly Dictionary<string, string> Keys = new Dictionary<string, string>();

        public static void Log(string message)
        {
            Logs.Add(message);
        }

        public static void SetKeyValue(string key, string value)
        {
            Keys[key] = value;
        }
    }
}
