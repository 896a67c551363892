/*
 * Singleton that decides when ads may be shown and routes show requests to a pool of providers.
 * Initialize builds the pool, counts finished rounds and loads configuration. The embedded default
 * JSON is applied at once, and once the country code is known a downloaded configuration is
 * applied if it loads. Each load updates provider parameters, placements, intervals and the round
 * delay, and hands the providers to the pool. Show checks the enabled flag, the placement list
 * and, for interstitials, both the time gate and the round count. It then resets both gates and
 * asks the pool for an ad. A rewarded callback completes through NotifyRewardedVideoDone or a
 * timeout coroutine, whichever comes first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Zalvevex.Common.AdConfig;
using Opencoding.CommandHandlerSystem;
using Zalvevex.Common;
using System.Text;

namespace Zalvevex.Common
{
	public class AdController : Manager<AdController> {
	
		/// <summary>
		/// Receives true when the provider reports completion, and false on timeout or when no ad
		/// could be shown.
		/// </summary>
		public delegate void RewardedVideoCallback(bool isSuccess);
	
		public string configUrl = "http://config.example/ad-config-2-0";
		public Scheduler cachingScheduler;
		public string defaultJsonConfiguration;

		/// <summary>
		/// Seconds to wait for completion before the callback is given false.
		/// </summary>
		public float rewardedVideoTimeout = 40;

		public int providersPoolSize = 3;
		public int cachingInterstitialTimeout = 90;
		public int cachingRewardedTimeout = 90;

		public bool isAdEnabled = true;

		/// <summary>
		/// Starts at MinValue, so the first configuration load always moves it forward.
		/// </summary>
		protected DateTime _nextInterstitialTime = DateTime.MinValue;
		protected TimeSpan _firstAdInterval = new TimeSpan();
		protected TimeSpan _adsInterval = new TimeSpan();
		/// <summary>
		/// Null means every placement is allowed.
		/// </summary>
		protected List<string> _activePlacements;
		protected int _roundsDelay;
		protected AdProvidersPool _adProvidersPool;
		private Dictionary<string, AdProvider> _providers;

		private RewardedVideoCallback _rewardedVideoCallback;
		private Coroutine _rewardedVideoTimeoutCoroutine;

		private bool _areProvidersInitialized;

		private bool _isSchedulerRunning;

		private int _roundsCounter = 0;

		/// <summary>
		/// Built once from child AdProvider components and keyed by providerId. Providers with a
		/// null id are skipped, and a duplicate id makes Dictionary.Add throw.
		/// </summary>
		protected Dictionary<string, AdProvider> Providers {
			get{
				if (_providers == null) {
					_providers = new Dictionary<string, AdProvider> ();
					foreach (var provider in GetComponentsInChildren<AdProvider> ()) {
						if (provider.providerId != null) {
							_providers.Add (provider.providerId, provider);
						}
					}
				}
				return _providers;
			}
		}
		
		protected override void Initialize() {
			base.Initialize ();
			// Pool size and caching timeouts are read only here, so later changes to these fields
			// do not reach the pool.
			_adProvidersPool = new AdProvidersPool (providersPoolSize, cachingInterstitialTimeout, cachingRewardedTimeout);
			RoundManager.Finished.Add (OnRoundFinished);
			UploadConfiguration ();
		}
		
		private void OnRoundFinished()
		{
			_roundsCounter++;
		}
		
		/// <summary>
		/// Can run twice: once with the default JSON and once with the downloaded configuration.
		/// </summary>
		private void LoadConfiguration(AdConfigurationLoader adConfiguration) {
			adConfiguration.UpdateProvidersParameters(Providers.Values, Geolocation.Instance.CountryCode);
			_activePlacements = adConfiguration.GetActivePlacement ();
			_firstAdInterval = TimeSpan.FromSeconds(adConfiguration.FirstAdInterval);
			_adsInterval = TimeSpan.FromSeconds(adConfiguration.AdditionalAdInterval);
			_roundsDelay = adConfiguration.RoundsDelay;
			
			var firstInterstitialTime = UnbiasedTime.Instance.Now() + _firstAdInterval;
			// A load never moves the next ad earlier. For example, with FirstAdInterval 60 loaded
			// at 12:00:00, the next ad is set to 12:01:00 unless it is already later, such as
			// after BlockAdsForSeconds.
			if (firstInterstitialTime > _nextInterstitialTime) {
				_nextInterstitialTime = firstInterstitialTime;
			}

			_adProvidersPool.SetProviders (Providers.Values);
			
			// The flag keeps a second load from scheduling the pool update again.
			if (!_isSchedulerRunning) {
				_isSchedulerRunning = true;
				cachingScheduler.Schedule(_adProvidersPool.UpdatePool, 0);
			}
		}
		
		protected void UploadConfiguration() {
			// Defaults apply synchronously, so ads work before the network replies; if the
			// download fails, the defaults stay.
			LoadConfiguration(new AdConfigurationLoader(defaultJsonConfiguration));
			var geolocation = Geolocation.Instance;
			if (geolocation != null) {
				geolocation.WaitAndGetCountryCode(countryCode =>
				{
					AdConfigurationLoader adConfiguration = new AdConfigurationLoader();
					StartCoroutine(adConfiguration.UploadConfigurationCoroutine(configUrl, countryCode, ok =>
						{
							if (ok) {
								LoadConfiguration(adConfiguration);
							}
						}));
				}, 0);
			}
		}
		
		#region commands

        void Start () {
			CommandHandlers.RegisterCommandHandlers (typeof(AdController));
		}
		
		[CommandHandler]
		public static void AdInit(string providerId) {
			// A null or empty id initializes every provider. An unknown id makes the dictionary
			// indexer throw.
			if (providerId == null || providerId.Length == 0) {
				if(AdController.Instance.Providers != null) {
					foreach (var provider in AdController.Instance.Providers.Values) {
						provider.Initialize ();
					}
				}
			} else {
				AdController.Instance.Providers[providerId].Initialize ();
			}
		}
		
		[CommandHandler]
		public static void AdShow() {
			// force skips the enabled, placement and delay checks, but Show still resets the timer
			// and round counter.
			AdController.Instance.ShowInterstitial (force : true);
		}
		
		[CommandHandler]
		public static void AdShowFrom(string providerId) {
			AdController.Instance.Providers [providerId].ProvideInterstitial (true);
		}
		
		[CommandHandler]
		public static void AdShowRewarded() {
			AdController.Instance.ShowRewardedVideo (result => { });
		}
		
		[CommandHandler]
		public static void AdShowRewardedFrom(string providerId) {
			AdController.Instance.Providers [providerId].ProvideRewarded (true);
		}
		
		[CommandHandler]
		public static void AdGetProviders() {
			foreach (var item in AdController.Instance.Providers.Values) {
				AdProviderParameters interstitialParameters = item.GetParameters(AdProvider.AdType.Interstitial);
				AdProviderParameters rewardedParameters = item.GetParameters(AdProvider.AdType.Rewarded);
				Debug.Log(string.Format("[Ad] Provider: {0} interstitial: bucket {1}, enabled {2}; rewarded: bucket {3}, enabled {4}", item.providerId, interstitialParameters.bucket, interstitialParameters.enabled, rewardedParameters.bucket, rewardedParameters.enabled));
			}
		}
		
		[CommandHandler]
		public static void AdGetStatus() {
			StringBuilder message = new StringBuilder ();


			message.AppendLine ("Next ad: " + AdController.Instance._nextInterstitialTime.ToString ());
			foreach (var item in AdController.Instance.Providers.Values) {
				// A provider that throws adds an error line, and the loop goes on with the rest.
				try {
					message.AppendLine (string.Format ("Provider: {0} interstitial status: {1}", item.providerId, item.IsInterstitialReady () ? "ready" : "not ready"));
					message.AppendLine (string.Format ("Provider: {0} rewarded status: {1}", item.providerId, item.IsRewardedReady () ? "ready" : "not ready"));
				} catch(Exception e) {
					string logMessage = string.Format("[Ad] ERROR - AdProvider {0}: {1}", item.providerId, e.ToString());
					message.AppendLine (logMessage);
				}
			}
			Debug.Log (message.ToString ());
		}

		
		[CommandHandler]
		public static void AdGetPool() {
			Debug.Log (AdController.Instance._adProvidersPool.ToString ());
		}

		[CommandHandler]
		public static void AdGetActivePlacements() {
			if (AdController.Instance._activePlacements != null) {
				foreach (var item in AdController.Instance._activePlacements) {
					Debug.Log ("[Ad] Active placement: " + item);
				}
			} else {
				Debug.Log ("[Ad] No placement list: every placement is active");
			}
		}

		[CommandHandler]
		public static void AdSetInterval(float interval) {
			// The new interval counts from the next shown ad; the already scheduled time is
			// unchanged.
			AdController.Instance._adsInterval = TimeSpan.FromSeconds(interval); 
		}
		
		[CommandHandler]
		public static void AdBlock(float delay) {
			AdController.Instance.BlockAdsForSeconds(delay);
		}

		#endregion

		#region logic

		public bool IsAdEnabled {
			get { return isAdEnabled; }
		}

		public bool IsRewardedAdReady(string placement) {
			return IsAdReady(AdProvider.AdType.Rewarded, placement);
		}

		public bool IsInterstitialAdReady(string placement) {
			// Paying users never get interstitials; the rewarded checks do not look at this.
			if (InAppManager.Instance.IsPayingUser) return false;

			return IsAdReady(AdProvider.AdType.Interstitial, placement);
		}

		public bool IsInterstitialDelayPassed() {
			if (InAppManager.Instance.IsPayingUser) return false;

			// Both gates must pass. For example, with _roundsDelay 2, two rounds must finish after
			// the last shown ad, and the clock must also reach the next ad time.
			return _nextInterstitialTime <= UnbiasedTime.Instance.Now() && _roundsCounter >= _roundsDelay;
		}

		public bool IsPlacementEnabled(string placement) {
			// A null placement always passes.
			return _activePlacements == null || placement == null || _activePlacements.Contains(placement);
		}

		public DateTime GetNextInterstitialTime() {
			return _nextInterstitialTime;
		}

		public AdProvider Show(AdProvider.AdType type, string placement = null, bool force = false) {
			// Rewarded ads skip the delay check but still push back the next interstitial. Both
			// gates are reset before the pool answers, so they move even when ProvideAd returns
			// null.
			if (force || (IsAdEnabled && IsPlacementEnabled (placement) && (type != AdProvider.AdType.Interstitial || IsInterstitialDelayPassed ()))) {
				_nextInterstitialTime = UnbiasedTime.Instance.Now () + _adsInterval;
				_roundsCounter = 0;
				return _adProvidersPool.ProvideAd (type);
			} else {
				return null;
			}
		}

		public bool ShowInterstitial(string placement = null, bool force = false) {
			return Show (AdProvider.AdType.Interstitial, placement, force) != null;
		}
		
		public void ShowRewardedVideo(RewardedVideoCallback callback = null, bool timeout = true, string placement = null, bool force = false) {
			var provider = Show (AdProvider.AdType.Rewarded, placement, force);
			if(provider != null) {
				// Only one callback is held, so a second rewarded show replaces the earlier
				// callback.
				_rewardedVideoCallback = callback;
				if (timeout) {
					_rewardedVideoTimeoutCoroutine = StartCoroutine (RewardedVideoTimeoutCountdown (provider.providerId));
				}
			} else if(callback != null) {
				// With no provider, the callback gets false at once.
				callback (false);
			}
		}
		
		private IEnumerator<WaitForSeconds> RewardedVideoTimeoutCountdown(string providerId) {
			yield return new WaitForSeconds (rewardedVideoTimeout);
			_rewardedVideoTimeoutCoroutine = null;
			if(_rewardedVideoCallback != null) {
				AnalyticsManager.Instance.LogEvent(CommonEvents.REWARDED_VIDEOS_TIMEOUT, "provider", providerId);
				_rewardedVideoCallback(false);
				// Cleared so a video that reports done after the timeout cannot call it again.
				_rewardedVideoCallback = null;
			}
		}

		public void NotifyRewardedVideoDone(AdProvider provider) {
			// The timer is stopped first, so it cannot report false after a success.
			if (_rewardedVideoTimeoutCoroutine != null) {
				StopCoroutine (_rewardedVideoTimeoutCoroutine);
				_rewardedVideoTimeoutCoroutine = null;
			}
			// If the timeout already fired, the callback is null: no callback runs and no block is
			// applied, but completion is still logged.
			if(_rewardedVideoCallback != null) {
				_rewardedVideoCallback (true);
				// prevent any ads straight away after rewarded video
				BlockAdsForSeconds((int) _adsInterval.TotalSeconds);
				_rewardedVideoCallback = null;
			}
			
			AnalyticsManager.Instance.LogEvent(CommonEvents.REWARDED_VIDEOS_COMPLETED, "provider", provider.providerId);
		}
		
		protected bool IsAdReady(AdProvider.AdType type, string placement) {
			if (IsAdEnabled && IsPlacementEnabled (placement)) {
				if (type != AdProvider.AdType.Interstitial || IsInterstitialDelayPassed ()) {
					return _adProvidersPool.IsAdReady(type);
				}
			}
			return false;
		}

		public void BlockAdsForSeconds(float delay) {
			// For example, delay 30 at 12:00:00 gives 12:00:30. A block only extends the next ad
			// time and never shortens it.
			var result = UnbiasedTime.Instance.Now ().AddSeconds (delay);
			if (result > _nextInterstitialTime) {
				_nextInterstitialTime = result;
			}
		}
		#endregion
	}

}
