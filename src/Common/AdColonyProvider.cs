/*
 * Connects the AdColony SDK to the AdProvider contract, using the Android app and zone ids.
 * Initialize attaches three SDK event handlers, configures the SDK with the game-over and rewarded
 * zones, and requests one ad for each zone. RequestCallback stores each delivered ad in a slot
 * chosen by its zone id. The readiness checks test those slots, and the show methods play the
 * stored ad and request a replacement. A granted reward resumes play and notifies AdController,
 * while a failed reward or an empty zone list reports no more ads.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Zalvevex.Common
{
	public class AdColonyProvider : AdProvider
	{
		public string android_appId;
		public string android_gameOverId;
		public string android_rewardedId;

		public string ios_appId;
		public string ios_gameOverId;
		public string ios_rewardedId;

		protected string _appId;
		protected string _gameOverId;
		protected string _rewardedId;

		protected bool _hasRewarded;
		protected bool _hasInterstitial;

		protected AdColony.InterstitialAd _cachedInterstitialAd;
		protected AdColony.InterstitialAd _cachedRewardedAd;



		public override void Initialize() {
			base.Initialize ();

			_appId = android_appId;
			_gameOverId = android_gameOverId;
			_rewardedId = android_rewardedId;

			AdColony.AppOptions options = new AdColony.AppOptions();
			options.UserId = UserManager.Instance.UserId.ToString();
			options.AdOrientation = AdColony.AdOrientationType.AdColonyOrientationPortrait;
			
			string[] zoneIds = new string[2]{_gameOverId, _rewardedId};

			// Handlers are attached before Configure and the first requests, so their callbacks
			// have a listener when they arrive.
			AdColony.Ads.OnConfigurationCompleted += ConfigurationCallback;
			AdColony.Ads.OnRequestInterstitial += RequestCallback;
			AdColony.Ads.OnRewardGranted += RewardedResult;

			AdColony.Ads.Configure(_appId,options,zoneIds);
			RequestInterstitialAd();
			RequestRewardedAd();
		}
		
		public override void ProvideInterstitial(bool cacheNext = true) {
			if(_cachedInterstitialAd != null) {
				AdColony.Ads.ShowAd(_cachedInterstitialAd);
				RequestInterstitialAd();
			} else {
			}
		}

		private void RequestInterstitialAd()
		{
			AdColony.AdOptions adOptions = new AdColony.AdOptions();
			adOptions.ShowPrePopup = false;
			adOptions.ShowPostPopup = false;
			AdColony.Ads.RequestInterstitialAd(_gameOverId, adOptions);
		}

		private void RequestRewardedAd()
		{
			AdColony.AdOptions adOptions = new AdColony.AdOptions();
			adOptions.ShowPrePopup = false;
			adOptions.ShowPostPopup = false;
			// The rewarded zone is requested through the interstitial call as well;
			// RequestCallback tells the two apart by ZoneId.
			AdColony.Ads.RequestInterstitialAd(_rewardedId, adOptions);
		}

		public override bool IsInterstitialReady() {
			// Ready only means an ad object has been stored; the slot stays set after showing
			// until a new delivery overwrites it.
			_hasInterstitial = _cachedInterstitialAd != null;
			return _hasInterstitial;

		}

		public override bool IsRewardedReady() {
			_hasRewarded = _cachedRewardedAd != null;
			return _hasRewarded;
		}

		public override void ProvideRewarded(bool cacheNext = true) {
			if(IsRewardedReady()) {
				AdColony.Ads.ShowAd(_cachedRewardedAd);
				RequestRewardedAd();
			} else {
			}
		}

		private void Pause(bool isPaused) {
			PauseManager.SetPause (isPaused);
			AudioListener.pause = isPaused;
		}

		private void RewardedResult(string zoneId, bool success, string name, int amount)
		{
			if (success) {
				// Game pause and audio are released before AdController runs the rewarded
				// callback.
				Pause(false);
                AdController.Instance.NotifyRewardedVideoDone(this);
			} else {
				CallNoMoreAds(AdType.Rewarded);
			}
		}

		private void ConfigurationCallback(List<AdColony.Zone> zones_)
		{
			// A null or empty zone list marks both ad types as unavailable.
			if(zones_ == null || zones_.Count <= 0) 
			{
				CallNoMoreAds(AdType.Rewarded);
				CallNoMoreAds(AdType.Interstitial);
			} else {
			}
		}

		private void RequestCallback(AdColony.InterstitialAd ad_)
		{
			// Any ad whose zone is not the game-over zone goes into the rewarded slot.
			if(ad_.ZoneId == _gameOverId)
			{
				_cachedInterstitialAd = ad_;
			}
			else
			{
				_cachedRewardedAd = ad_;
			}
		}

		public override bool IsSupported (AdType type)
		{
			return true;
		}

	}
}
