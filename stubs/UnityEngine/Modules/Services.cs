// Stand-in for the Unity engine's services: RemoteSettings (no server: every key answers its
// default), Analytics and CrashReporting (nothing is sent: the events, and after Init the
// exceptions logged, are recorded for tests; each Analytics call writes a log line), and the legacy
// Advertisements (ads are ready after Initialize while the device has a connection; Show reports its result through the callback on a
// later frame and records the placement shown; a test may make the ads fail).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class RemoteSettings
    {
        public delegate void UpdatedEventHandler();

        static RemoteSettings() { EngineLoop.Resetting += () => Updated = null; }

        /// <summary>Raised when settings come from the server: never, here.</summary>
        public static event UpdatedEventHandler Updated;

        public static int GetInt(string key, int defaultValue) { return defaultValue; }
        public static bool GetBool(string key, bool defaultValue) { return defaultValue; }
        public static string GetString(string key, string defaultValue) { return defaultValue; }
    }
}

namespace UnityEngine.Analytics
{
    public enum Gender { Male, Female, Unknown }

    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

    public static class Analytics
    {
        static Analytics()
        {
            EngineLoop.Resetting += () => { customEvents.Clear(); transactions.Clear(); userBirthYear = null; userGender = null; };
        }

        /// <summary>Host and test side: the custom events sent, in order (name, copied parameters).</summary>
        public static readonly List<KeyValuePair<string, Dictionary<string, object>>> customEvents = new List<KeyValuePair<string, Dictionary<string, object>>>();

        /// <summary>Host and test side: the product ids of the transactions sent, with their amount.</summary>
        public static readonly List<KeyValuePair<string, decimal>> transactions = new List<KeyValuePair<string, decimal>>();

        public static int? userBirthYear { get; private set; }
        public static Gender? userGender { get; private set; }

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            customEvents.Add(new KeyValuePair<string, Dictionary<string, object>>(customEventName,
                eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData)));
            Debug.Log("Analytics: " + customEventName + Describe(eventData));
            return AnalyticsResult.Ok;
        }

        /// <summary>The values of an event for its log line: " key=value, ...", empty without values.</summary>
        internal static string Describe(IDictionary<string, object> values)
        {
            return values == null || values.Count == 0 ? "" : " " + string.Join(", ", values.Select(v => v.Key + "=" + v.Value));
        }

        public static AnalyticsResult Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature)
        {
            transactions.Add(new KeyValuePair<string, decimal>(productId, amount));
            Debug.Log("Analytics: transaction " + productId + " " + amount + " " + currency);
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult SetUserBirthYear(int birthYear)
        {
            userBirthYear = birthYear;
            Debug.Log("Analytics: user birth year " + birthYear);
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult SetUserGender(Gender gender)
        {
            userGender = gender;
            Debug.Log("Analytics: user gender " + gender);
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.CrashLog
{
    public static class CrashReporting
    {
        static CrashReporting() { EngineLoop.Resetting += () => { isInitialized = false; reports.Clear(); }; }

        /// <summary>Host and test side: the exceptions logged since Init (message, stack trace).</summary>
        public static readonly List<KeyValuePair<string, string>> reports = new List<KeyValuePair<string, string>>();

        public static bool isInitialized { get; private set; }
        public static string cloudProjectId { get; private set; }
        public static string appVersion { get; private set; }
        public static string appUserId { get; private set; }

        /// <summary>From here on, every exception in the log is kept as a report.</summary>
        public static void Init(string cloudProjectId, string appVersion = "", string appUserId = "")
        {
            CrashReporting.cloudProjectId = cloudProjectId;
            CrashReporting.appVersion = appVersion;
            CrashReporting.appUserId = appUserId;
            Application.logMessageReceived -= Record;
            Application.logMessageReceived += Record;
            isInitialized = true;
        }

        static void Record(string condition, string stackTrace, LogType type)
        {
            if (type == LogType.Exception) reports.Add(new KeyValuePair<string, string>(condition, stackTrace));
        }
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        static Advertisement()
        {
            EngineLoop.Resetting += () => { isInitialized = false; Shown.Clear(); Result = ShowResult.Finished; };
        }

        /// <summary>Host and test side (not part of the SDK): how a ready ad ends; Failed leaves it unshown.</summary>
        public static ShowResult Result = ShowResult.Finished;

        /// <summary>Host and test side (not part of the SDK): the placement ids of the ads shown, in order.</summary>
        public static readonly List<string> Shown = new List<string>();

        public static bool isSupported { get { return true; } }
        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode) { isInitialized = true; }

        /// <summary>An ad is ready once initialized, while the device has a connection.</summary>
        public static bool IsReady(string placementId) { return isInitialized && Application.internetReachability != NetworkReachability.NotReachable; }

        /// <summary>The ad "plays" at once: the callback gets Result (Failed if not ready) on the next frame.</summary>
        public static void Show(string placementId, ShowOptions showOptions)
        {
            var result = IsReady(placementId) ? Result : ShowResult.Failed;
            if (result != ShowResult.Failed) Shown.Add(placementId);
            var callback = showOptions?.resultCallback;
            if (callback != null) EngineLoop.NextFrame(() => callback(result));
        }
    }
}
