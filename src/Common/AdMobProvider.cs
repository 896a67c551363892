/*
 * Wraps a Google Mobile Ads interstitial as an AdProvider that supports only interstitials.
 * Initialize builds the InterstitialAd for the configured unit id and wires its events. CacheAds
 * starts a load, and ProvideInterstitial shows an ad that has loaded. When a shown ad closes, the
 * close handler destroys it and builds and loads a new one. A failed load raises NoMoreAds through
 * the base class, and the pool uses that to take this provider out of its interstitial pool.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System;

namespace Zalvevex.Common
{
    public class AdMobProvider : AdProvider
    {
        private InterstitialAd _interstitial;

        private bool _startLoaded = false;

        public string android_gameOverAdId = string.Empty;
        public string ios_gameOverAdId = string.Empty;

        /// <summary>
        /// Replaced by Initialize before any InterstitialAd is created.
        /// </summary>
        string _adUnitId = "unexpected_platform";

        public AdMobProvider()
        {
        }


        public override void Initialize()
        {
            base.Initialize();

            _adUnitId = android_gameOverAdId;

            // Each call to Initialize, including the one from HandleInterstitialClosed, creates a
            // new InterstitialAd, so the handlers below are attached only to the current ad
            // object.
            _interstitial = new InterstitialAd(_adUnitId);
            _interstitial.OnAdLoaded += HandleInterstitialLoaded;
            _interstitial.OnAdFailedToLoad += HandleInterstitialFailedToLoad;
            _interstitial.OnAdOpening += HandleInterstitialOpened;
            _interstitial.OnAdClosed += HandleInterstitialClosed;
            _interstitial.OnAdLeavingApplication += HandleInterstitialLeftApplication;
        }

        public override bool CacheAds(AdType type)
        {
            // The base call records the caching time that the pool compares against its timeout.
            // It runs for both ad types, even when this method then returns false for rewarded.
            base.CacheAds(type);
            if (type == AdType.Interstitial)
            {
                _interstitial.LoadAd(createAdRequest());
            }
            else
            {
                return false;
            }

            return true;
        }

        private void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
        {
            CallNoMoreAds(AdType.Rewarded);
        }

        private void HandleRewardBasedVideoLoaded(object sender, EventArgs e)
        {
        }

        private AdRequest createAdRequest()
        {
            return new AdRequest.Builder().TagForChildDirectedTreatment(false).Build();
        }

        public override void ProvideInterstitial(bool cacheNext = true)
        {
            // If nothing is loaded, the call does nothing and requests no new load. The pool
            // passes cacheNext as false, which leaves the next load to the close handler.
            if (_interstitial.IsLoaded())
            {
                _interstitial.Show();
                if (cacheNext)
                {
                    CacheAds(AdType.Interstitial);
                }
            }
            else
            {
            }
        }

        public override bool IsInterstitialReady()
        {
            return _interstitial.IsLoaded();
        }

        public void HandleStartInterstitialLoaded(object sender, EventArgs args)
        {
            _startLoaded = true;
        }


        #region Interstitial callback handlers

        public void HandleInterstitialLoaded(object sender, EventArgs args)
        {
        }

        public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
        {
            // Reported to the pool through NoMoreAds, which takes this provider out of the
            // interstitial pool.
            CallNoMoreAds(AdType.Interstitial);
        }

        public void HandleInterstitialOpened(object sender, EventArgs args)
        {

        }

        protected void HandleInterstitialClosing(object sender, EventArgs args)
        {
        }

        /// <summary>
        /// A shown InterstitialAd is destroyed and a new one is created with its handlers (by
        /// Initialize) and loaded, so the next IsLoaded check refers to a fresh ad.
        /// </summary>
        public void HandleInterstitialClosed(object sender, EventArgs args)
        {
            _interstitial.Destroy();
            Initialize();
            _interstitial.LoadAd(createAdRequest());

        }

        public void HandleInterstitialLeftApplication(object sender, EventArgs args)
        {
        }
        #endregion



        public override void ProvideRewarded(bool cacheNext = true)
        {
        }

        public override bool IsRewardedReady()
        {
            return false;
        }

        public override bool IsSupported(AdType type)
        {
            return type == AdType.Interstitial;
        }

    }
}
