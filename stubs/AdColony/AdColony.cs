// Stand-in for the AdColony SDK: Configure reports the configured zones, a requested ad loads on a
// later frame, a shown ad opens and closes on a later frame and, in a rewarded zone, grants its
// reward. Without a connection no ad loads or opens. Nothing is downloaded or drawn; what was shown
// is recorded for tests.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AdColony
{
    public enum AdOrientationType { AdColonyOrientationPortrait }

    public class AppOptions
    {
        public string UserId { get; set; }
        public AdOrientationType AdOrientation { get; set; }
    }

    public class AdOptions
    {
        public bool ShowPrePopup { get; set; }
        public bool ShowPostPopup { get; set; }
    }

    /// <summary>A zone of the app, as the configuration reports it.</summary>
    public class Zone
    {
        internal Zone(string identifier) { Identifier = identifier; }

        internal string Identifier { get; private set; }
    }

    /// <summary>A loaded ad of one zone; it can be shown once.</summary>
    public class InterstitialAd
    {
        internal InterstitialAd(string zoneId) { ZoneId = zoneId; }

        public string ZoneId { get; private set; }

        internal bool Expired { get; set; }
    }

    public static class Ads
    {
        static readonly HashSet<string> _zones = new HashSet<string>();

        static Ads()
        {
            EngineLoop.Resetting += () =>
            {
                OnConfigurationCompleted = null;
                OnRequestInterstitial = null;
                OnRewardGranted = null;

                _zones.Clear();
                IsConfigured = false;
                AppId = null;
                Options = null;
                Shown.Clear();
            };
        }

        public static event Action<List<Zone>> OnConfigurationCompleted;
        public static event Action<InterstitialAd> OnRequestInterstitial;

        /// <summary>zone id, success, reward name, reward amount.</summary>
        public static event Action<string, bool, string, int> OnRewardGranted;

        // ---- host and test side (not part of the SDK) ----

        /// <summary>The zones that the (absent) dashboard marks as rewarded, with the reward name and
        /// amount. Set by the host or a test; kept across runs.</summary>
        public static readonly Dictionary<string, KeyValuePair<string, int>> RewardedZones = new Dictionary<string, KeyValuePair<string, int>>();

        /// <summary>The zone ids of the ads that opened, in order.</summary>
        public static readonly List<string> Shown = new List<string>();

        public static bool IsConfigured { get; private set; }
        public static string AppId { get; private set; }
        public static AppOptions Options { get; private set; }

        /// <summary>True between the opening of an ad and its closing.</summary>
        public static bool IsShowing { get; private set; }

        // ---- SDK ----

        /// <summary>Reports on a later frame the zones given (non-empty ids); none without an app id.</summary>
        public static void Configure(string appId, AppOptions appOptions, params string[] zoneIds)
        {
            AppId = appId;
            Options = appOptions;
            var zones = new List<Zone>();
            if (!string.IsNullOrEmpty(appId) && zoneIds != null)
                foreach (var id in zoneIds)
                    if (!string.IsNullOrEmpty(id) && _zones.Add(id)) zones.Add(new Zone(id));
            EngineLoop.NextFrame(() =>
            {
                IsConfigured = true;
                OnConfigurationCompleted?.Invoke(zones);
            });
        }

        /// <summary>The ad of a configured zone loads on a later frame; a zone that is not configured,
        /// or a request without a connection, never answers.</summary>
        public static void RequestInterstitialAd(string zoneId, AdOptions adOptions)
        {
            EngineLoop.NextFrame(() =>
            {
                if (IsConfigured && zoneId != null && _zones.Contains(zoneId) && Application.internetReachability != NetworkReachability.NotReachable)
                    OnRequestInterstitial?.Invoke(new InterstitialAd(zoneId));
            });
        }

        /// <summary>Opens the ad now (once per loaded ad); it closes on a later frame, and a rewarded
        /// zone then grants its reward. Without a connection it does not open, and a rewarded zone
        /// reports on a later frame that its reward is not granted.</summary>
        public static void ShowAd(InterstitialAd ad)
        {
            if (ad == null || ad.Expired || IsShowing) return;
            KeyValuePair<string, int> reward;
            bool rewarded = RewardedZones.TryGetValue(ad.ZoneId, out reward);
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                if (rewarded) EngineLoop.NextFrame(() => OnRewardGranted?.Invoke(ad.ZoneId, false, reward.Key, 0));
                return;
            }
            ad.Expired = true;
            IsShowing = true;
            Shown.Add(ad.ZoneId);
            EngineLoop.NextFrame(() =>
            {
                IsShowing = false;
                if (rewarded) OnRewardGranted?.Invoke(ad.ZoneId, true, reward.Key, reward.Value);
            });
        }
    }
}
