// Stand-in for the Google Mobile Ads SDK (AdMob): an interstitial loads on a later frame (fails to
// load without an ad unit id), is ready only while the device has a connection, opens when shown and
// closes on a later frame. Nothing is downloaded
// or drawn; what was shown is recorded for tests.
using System;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 67 // OnAdLeavingApplication: nothing leaves the application here

namespace GoogleMobileAds.Api
{
    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class AdRequest
    {
        AdRequest() { }

        public bool? TagForChildDirectedTreatment { get; private set; }

        public class Builder
        {
            bool? _childDirected;

            public Builder TagForChildDirectedTreatment(bool tagForChildDirectedTreatment)
            {
                _childDirected = tagForChildDirectedTreatment;
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest { TagForChildDirectedTreatment = _childDirected };
            }
        }
    }

    public class InterstitialAd
    {
        static InterstitialAd()
        {
            EngineLoop.Resetting += () => { Shown.Clear(); };
        }

        readonly string _adUnitId;
        bool _loading, _loaded, _destroyed;

        public InterstitialAd(string adUnitId)
        {
            _adUnitId = adUnitId;
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        /// <summary>Host and test side (not part of the SDK): the ad unit ids of the ads that opened, in order.</summary>
        public static readonly List<string> Shown = new List<string>();

        /// <summary>Loads on a later frame; an empty ad unit id fails to load instead.</summary>
        public void LoadAd(AdRequest request)
        {
            if (_destroyed || _loading || _loaded) return;
            _loading = true;
            EngineLoop.NextFrame(() =>
            {
                _loading = false;
                if (_destroyed) return;
                if (string.IsNullOrEmpty(_adUnitId))
                {
                    OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "Invalid ad unit id" });
                    return;
                }
                _loaded = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        /// <summary>A loaded ad is ready while the device has a connection.</summary>
        public bool IsLoaded()
        {
            return _loaded && !_destroyed && Application.internetReachability != NetworkReachability.NotReachable;
        }

        /// <summary>Opens the loaded ad now; it closes on a later frame. An ad shows once.</summary>
        public void Show()
        {
            if (!IsLoaded()) return;
            _loaded = false;
            Shown.Add(_adUnitId);
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            EngineLoop.NextFrame(() =>
            {
                if (!_destroyed) OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }

        public void Destroy()
        {
            _destroyed = true;
            _loaded = false;
        }
    }
}
