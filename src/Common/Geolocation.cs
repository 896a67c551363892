namespace Zalvevex.Common
{
    using System;
    using Zalvevex;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Keeps the country code found from the network location. It starts with the last saved value
    /// and is replaced once a fresh lookup succeeds.
    /// </summary>
    class Geolocation : Manager<Geolocation>
    {
        protected const string GEOPLUGIN_URL = "http://www.geoplugin.net/json.gp";
        /// <summary>The address of the country lookup, the geoplugin service unless set otherwise.</summary>
        public static string Url = GEOPLUGIN_URL;
        protected const string GEOPLUGIN_COUNTRY = "geoplugin_countryCode";
        protected const string COUNTRY_CODE_KEY = "elmevex.countryCode";

        private string _countryCode;
        private bool _isReady;

        private event Action<string> _whenReady;

        public bool IsReady { get => _isReady; }
        public string CountryCode { get => _countryCode; }

        protected override void Initialize()
        {
            base.Initialize();

            // Loads the saved code before the request starts, so CountryCode has a value during
            // the lookup and when the lookup fails.
            _countryCode = PersistentStorage.GetString(key: COUNTRY_CODE_KEY);

            StartCoroutine(GetData());
        }

        private IEnumerator GetData()
        {
            var cityRequest = new WWW(Url);
            yield return cityRequest;
            // An error that is null or empty means the request succeeded.
            if (cityRequest.error == null || cityRequest.error == string.Empty)
            {
                Dictionary<string, object> dict = MiniJSON.Json.Deserialize(cityRequest.text) as Dictionary<string, object>;
                // A body that does not parse, or has no country field, keeps the saved code rather
                // than clearing it.
                if (dict == null || !dict.ContainsKey(GEOPLUGIN_COUNTRY))
                {
                    Debug.Log("[GeoLocalization] WWW error: city request is null");
                }
                else
                {
                    var currentCountry = (string)dict[GEOPLUGIN_COUNTRY];
                    _countryCode = currentCountry;
                    PersistentStorage.SetString(key: COUNTRY_CODE_KEY, value: currentCountry);
                }
            }
            else
            {
                Debug.Log("[GeoLocalization] WWW error: " + cityRequest.error);
            }

            // Ready is set even on failure, so waiting callers always get an answer, which may be
            // the saved code or null.
            _isReady = true;
            _whenReady?.Invoke(_countryCode);
        }

        /// <summary>
        /// A null callback is ignored. If the lookup is done the callback runs at once. Otherwise
        /// it waits for the lookup, and with a positive timeout it gets null instead when the time
        /// runs out first.
        /// </summary>
        public void WaitAndGetCountryCode(System.Action<string> callback, float timeout = 0)
        {
            if (callback != null)
            {
                if (IsReady)
                    callback(_countryCode);
                else if(timeout > 0)
                {
                    // A timeout that runs out first takes the wait off the lookup, so the callback
                    // runs once.
                    Action<string> whenReady = null;
                    var timeoutCoroutine = StartCoroutine(TimeoutCoroutine(countryCode => { _whenReady -= whenReady; callback(countryCode); }, timeout));
                    whenReady = (countryCode) => {
                        StopCoroutine(timeoutCoroutine);
                        callback(countryCode);
                    };
                    _whenReady += whenReady;
                }
                else
                    _whenReady += callback;
            }
        }

        private IEnumerator TimeoutCoroutine(System.Action<string> callback, float timeout)
        {
            if (callback != null && timeout > 0)
            {
                yield return new WaitForSeconds(timeout);
                callback(null);
            }
        }
    }
}
