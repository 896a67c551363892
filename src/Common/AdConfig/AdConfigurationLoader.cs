using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Zalvevex.Common.AdConfig
{
    /// <summary>
    /// Reads one ad configuration: the first and the following interstitial intervals (seconds),
    /// the rounds that must finish between interstitials, the active placements, and per country
    /// the parameters of each provider (by providerId) for each ad type. Example:
    /// <code>
    /// { "firstAdInterval": 60, "additionalAdInterval": 120, "roundsDelay": 2,
    ///   "activePlacements": ["StartScreen", "GameOver"],
    ///   "providers": {
    ///     "default": { "unityAds": { "interstitial": { "bucket": 0 }, "rewarded": { "bucket": 0, "orientation": "Portrait" } } },
    ///     "PL": { "adMob": { "interstitial": { "bucket": 0, "enabled": true } } } } }
    /// </code>
    /// A country with no entry of its own uses "default". In the entry used, a provider or an ad
    /// type that is not listed is disabled; a listed one is enabled unless "enabled" is false.
    /// Without "activePlacements" every placement is active.
    /// </summary>
    public class AdConfigurationLoader
    {
        public const string DEFAULT_COUNTRY = "default";

        public const string FIRST_AD_INTERVAL = "firstAdInterval";
        public const string ADDITIONAL_AD_INTERVAL = "additionalAdInterval";
        public const string ROUNDS_DELAY = "roundsDelay";
        public const string ACTIVE_PLACEMENTS = "activePlacements";
        public const string PROVIDERS = "providers";
        public const string INTERSTITIAL = "interstitial";
        public const string REWARDED = "rewarded";
        public const string BUCKET = "bucket";
        public const string ENABLED = "enabled";
        public const string ORIENTATION = "orientation";

        private Dictionary<string, object> _configuration;

        /// <summary>An empty loader, filled by UploadConfigurationCoroutine.</summary>
        public AdConfigurationLoader()
        {
        }

        /// <summary>A loader of the given JSON; text that does not parse leaves it empty.</summary>
        public AdConfigurationLoader(string json)
        {
            Parse(json);
        }

        public float FirstAdInterval
        {
            get { return ToFloat(Get(FIRST_AD_INTERVAL)); }
        }

        public float AdditionalAdInterval
        {
            get { return ToFloat(Get(ADDITIONAL_AD_INTERVAL)); }
        }

        public int RoundsDelay
        {
            get { return (int)ToFloat(Get(ROUNDS_DELAY)); }
        }

        /// <summary>The active placement names, or null when the configuration names none (then
        /// every placement is active).</summary>
        public List<string> GetActivePlacement()
        {
            var list = Get(ACTIVE_PLACEMENTS) as IList;
            if (list == null)
            {
                return null;
            }

            var placements = new List<string>();
            foreach (var item in list)
            {
                if (item != null)
                {
                    placements.Add(item.ToString());
                }
            }
            return placements;
        }

        /// <summary>
        /// Sets each provider's interstitial and rewarded parameters from the country's entry (or
        /// "default"). Without a configuration, or without an entry for the country and no
        /// default, the providers keep the parameters they have.
        /// </summary>
        public void UpdateProvidersParameters(IEnumerable<AdProvider> providers, string country)
        {
            var entry = GetCountryEntry(country);
            if (entry == null || providers == null)
            {
                return;
            }

            foreach (var provider in providers)
            {
                if (provider == null)
                {
                    continue;
                }

                var providerEntry = provider.providerId == null ? null : Find(entry, provider.providerId) as Dictionary<string, object>;
                provider.SetParameters(AdProvider.AdType.Interstitial, ReadParameters(providerEntry, INTERSTITIAL));
                provider.SetParameters(AdProvider.AdType.Rewarded, ReadParameters(providerEntry, REWARDED));
            }
        }

        /// <summary>
        /// Downloads the configuration from url (with the country as the "country" query
        /// parameter when known) and reads it. finished gets true when a configuration was read,
        /// false when the download failed or the answer did not parse.
        /// </summary>
        public IEnumerator UploadConfigurationCoroutine(string url, string country, Action<bool> finished)
        {
            bool loaded = false;
            if (!string.IsNullOrEmpty(url))
            {
                var request = new WWW(BuildUrl(url, country));
                yield return request;
                if (string.IsNullOrEmpty(request.error))
                {
                    loaded = Parse(request.text);
                    if (!loaded)
                    {
                        Debug.Log("[Ad] The downloaded ad configuration does not parse");
                    }
                }
                else
                {
                    Debug.Log("[Ad] Ad configuration download failed: " + request.error);
                }
            }

            if (finished != null)
            {
                finished(loaded);
            }
        }

        private static string BuildUrl(string url, string country)
        {
            if (string.IsNullOrEmpty(country))
            {
                return url;
            }
            return url + (url.Contains("?") ? "&" : "?") + "country=" + Uri.EscapeDataString(country);
        }

        private bool Parse(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return false;
            }

            Dictionary<string, object> configuration = null;
            try
            {
                configuration = MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
            }
            catch (Exception e)
            {
                Debug.Log("[Ad] Ad configuration error: " + e.Message);
            }

            if (configuration == null)
            {
                return false;
            }
            _configuration = configuration;
            return true;
        }

        private object Get(string key)
        {
            return _configuration == null ? null : Find(_configuration, key);
        }

        private Dictionary<string, object> GetCountryEntry(string country)
        {
            var byCountry = Get(PROVIDERS) as Dictionary<string, object>;
            if (byCountry == null)
            {
                return null;
            }

            var entry = string.IsNullOrEmpty(country) ? null : Find(byCountry, country) as Dictionary<string, object>;
            return entry ?? Find(byCountry, DEFAULT_COUNTRY) as Dictionary<string, object>;
        }

        private static AdProviderParameters ReadParameters(Dictionary<string, object> providerEntry, string type)
        {
            var typeEntry = providerEntry == null ? null : Find(providerEntry, type) as Dictionary<string, object>;
            if (typeEntry == null)
            {
                return new AdProviderParameters(0, false, AdProviderParameters.Orientation.Auto);
            }

            int bucket = (int)ToFloat(Find(typeEntry, BUCKET));
            object enabledValue = Find(typeEntry, ENABLED);
            bool enabled = enabledValue == null || (enabledValue is bool ? (bool)enabledValue : ToFloat(enabledValue) != 0f);

            var orientation = AdProviderParameters.Orientation.Auto;
            var orientationValue = Find(typeEntry, ORIENTATION);
            if (orientationValue != null)
            {
                AdProviderParameters.Orientation parsed;
                if (Enum.TryParse(orientationValue.ToString(), true, out parsed))
                {
                    orientation = parsed;
                }
            }

            return new AdProviderParameters(bucket, enabled, orientation);
        }

        /// <summary>Looks a key up exactly, then ignoring case (country codes come in either).</summary>
        private static object Find(Dictionary<string, object> dictionary, string key)
        {
            object value;
            if (dictionary.TryGetValue(key, out value))
            {
                return value;
            }
            foreach (var pair in dictionary)
            {
                if (string.Equals(pair.Key, key, StringComparison.OrdinalIgnoreCase))
                {
                    return pair.Value;
                }
            }
            return null;
        }

        private static float ToFloat(object value)
        {
            if (value == null || value is bool)
            {
                return 0f;
            }
            try
            {
                return Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return 0f;
            }
        }
    }
}
