// Stand-in for the Unity engine's services: RemoteSettings (no server: every key answers its
// default), Analytics and CrashReporting (record nothing), and the legacy Advertisements (ads are
// ready after Initialize; Show reports its result through the callback on a later frame).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class RemoteSettings
    {
        public delegate void UpdatedEventHandler();

        static RemoteSettings() { EngineLoop.Resetting += () => Updated = null; }

        /// <summary>Raised when settings come from the server: never, here.</summary>
        public static event UpdatedEventHandler Updated;

        public static int GetInt(string key, int defaultValue) { return defaultValue; }
        public static float GetFloat(string key, float defaultValue) { return defaultValue; }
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
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData) { return AnalyticsResult.Ok; }

        public static AnalyticsResult Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature)
        {
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult SetUserBirthYear(int birthYear) { return AnalyticsResult.Ok; }
        public static AnalyticsResult SetUserGender(Gender gender) { return AnalyticsResult.Ok; }
    }
}

namespace UnityEngine.CrashLog
{
    public static class CrashReporting
    {
        public static void Init(string cloudProjectId, string appVersion = "", string appUserId = "") { }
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
        static readonly List<KeyValuePair<int, Action>> _pending = new List<KeyValuePair<int, Action>>();

        static Advertisement()
        {
            EngineLoop.Updated += Deliver;
            EngineLoop.Resetting += () => { isInitialized = false; _pending.Clear(); };
        }

        public static bool isSupported { get { return true; } }
        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode) { isInitialized = true; }

        public static bool IsReady(string placementId) { return isInitialized; }

        /// <summary>The ad "plays" at once: the callback gets Finished (Failed if not ready) on the next frame.</summary>
        public static void Show(string placementId, ShowOptions showOptions)
        {
            var result = IsReady(placementId) ? ShowResult.Finished : ShowResult.Failed;
            var callback = showOptions?.resultCallback;
            if (callback != null) _pending.Add(new KeyValuePair<int, Action>(Time.frameCount, () => callback(result)));
        }

        static void Deliver()
        {
            foreach (var p in _pending.ToArray())
                if (p.Key < Time.frameCount)
                {
                    _pending.Remove(p);
                    try { p.Value(); }
                    catch (Exception e) { Debug.LogException(e); }
                }
        }
    }
}
