/*
 * Spreads ad loading over several providers. For each ad type it keeps a bucket of waiting
 * providers and a pool of up to _poolSize providers that are loading or holding an ad.
 * SetProviders fills the buckets, and UpdatePool moves providers from bucket to pool, initializing
 * them on first use and starting their caching. Providers that stay unready past the type's
 * timeout, and providers that have just shown an ad, go back to the bucket and their slot is
 * refilled. A provider reporting NoMoreAds leaves the pool without returning to the bucket, and
 * every pick favours the lowest bucket number, breaking ties at random.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Text;

namespace Zalvevex.Common
{
    public class AdProvidersPool
    {

        /// <summary>
        /// Target size of each type's pool, not of both pools together.
        /// </summary>
        protected int _poolSize;

        /// <summary>
        /// Seconds since a provider's last CacheAds call after which an unready pooled provider is
        /// sent back to its bucket; compared against Unity's Time.time.
        /// </summary>
        public float cachingInterstitialTimeout = 5; //in secs;
        public float cachingRewardedTimeout = 90;

        protected List<AdProvider> _poolInterstitial = new List<AdProvider>();
        protected List<AdProvider> _poolRewarded = new List<AdProvider>();
        protected List<AdProvider> _bucketInterstitial = new List<AdProvider>();
        protected List<AdProvider> _bucketRewarded = new List<AdProvider>();

        public AdProvidersPool(int poolSize)
        {
            _poolSize = poolSize;
        }

        public AdProvidersPool(int poolSize, int cachingInterstitialTimeout, int cachingRewardedTimeout) : this(poolSize)
        {
            this.cachingInterstitialTimeout = cachingInterstitialTimeout;
            this.cachingRewardedTimeout = cachingRewardedTimeout;
        }

        public void SetProviders(ICollection<AdProvider> providers)
        {
            // Clearing all four lists first means each call replaces every earlier assignment. One
            // provider can sit in both the interstitial and rewarded lists at once, since each
            // type is added separately.
            _poolInterstitial.Clear();
            _poolRewarded.Clear();
            _bucketInterstitial.Clear();
            _bucketRewarded.Clear();

            foreach (AdProvider provider in providers)
            {
                AddProvider(AdProvider.AdType.Interstitial, provider);
                AddProvider(AdProvider.AdType.Rewarded, provider);
            }

            UpdatePool();
        }

        protected void AddProvider(AdProvider.AdType type, AdProvider provider)
        {
            AdProviderParameters paramerters = provider.GetParameters(type);
            // A provider that does not support a type, or has that type disabled, never enters the
            // type's bucket, so it can never be pooled for it.
            if (provider.IsSupported(type) && paramerters.enabled)
            {
                GetBucket(type).Add(provider);
            }
        }

        protected List<AdProvider> GetBucket(AdProvider.AdType type)
        {
            return type == AdProvider.AdType.Interstitial ? _bucketInterstitial : _bucketRewarded;
        }

        public void UpdatePool()
        {
            UpdatePool(AdProvider.AdType.Interstitial);
            UpdatePool(AdProvider.AdType.Rewarded);
        }

        /// <summary>
        /// Expired providers go back to their bucket before refilling, so their slots are filled in
        /// the same pass. If the bucket runs empty, the pool stays short.
        /// </summary>
        public void UpdatePool(AdProvider.AdType type)
        {
            RemoveTimeoutedProviders(type);

            int poolFill = GetProvidersPool(type).Count;
            // The loop counts attempts, not successes. With _poolSize 3 and one provider pooled,
            // MoveOneToPool runs twice, and a failed or empty draw leaves that slot open until the
            // next UpdatePool. A pool already at or above size gets no draws.
            for (int i = poolFill; i < _poolSize; i++)
            {
                MoveOneToPool(type);
            }
        }


        protected bool InitializeProvider(AdProvider provider)
        {
            // Only an uninitialized provider is initialized and subscribed, so NoMoreAds gets the
            // pool's handler once per provider even when the provider serves both ad types.
            if (!provider.IsInitialized)
            {
                try
                {
                    provider.Initialize();
                    provider.NoMoreAds += RemoveFromPool;
                    return true;
                }
                catch (Exception e)
                {
                    string msg = string.Format("[Ad]ERROR while initializing AdProvider {0}: {1}", provider.providerId, e.ToString());
                    Manager<AnalyticsManager>.Instance.LogEvent(CommonEvents.AD_PROVIDER_ERROR, "provider", provider.providerId);
                    // The false result keeps the provider out of the pool, and MoveOneToPool has
                    // already removed it from the bucket.
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Picks at random among the providers that pass the filter and share the lowest bucket
        /// number. The first pass finds that number and how many providers have it, and the second
        /// counts down to the chosen one. For buckets 2, 1, 1 and 3, the preferred number is 1 with
        /// two candidates, so a pick of 0 returns the second entry and a pick of 1 returns the
        /// third. A provider whose filter or parameters throw is logged and skipped in that pass.
        /// </summary>
        protected AdProvider PickProvider(List<AdProvider> list, AdProvider.AdType type, Func<AdProvider, bool> filter, bool removeFromLise = false)
        {
            int numberOfCandidates = 0;
            int preferedBucket = int.MaxValue;


            for (int i = 0; i < list.Count; i++)
            {
                try
                {
                    AdProvider p = list[i];
                    if (filter == null || filter(p))
                    {
                        AdProviderParameters param = p.GetParameters(type);
                        int bucket = param.bucket;

                        if (bucket < preferedBucket)
                        {
                            numberOfCandidates = 1;
                            preferedBucket = bucket;
                        }
                        else if (bucket == preferedBucket)
                        {
                            numberOfCandidates++;
                        }
                    }

                }
                catch (Exception e)
                {
                    string msg = string.Format("[Ad]ERROR while filtering providers. Provider: {0}, error: {1}", list[i].providerId, e.ToString());
                    Manager<AnalyticsManager>.Instance.LogEvent(CommonEvents.AD_PROVIDER_ERROR, "provider", list[i].providerId);

                }
            }

            // Null on an empty list or when no provider passes the filter.
            if (numberOfCandidates == 0)
            {
                return null;
            }

            // Unity's integer Range excludes the upper bound, so pick runs from 0 to
            // numberOfCandidates minus 1.
            int pick = UnityEngine.Random.Range(0, numberOfCandidates);

            for (int i = 0; i < list.Count; i++)
            {
                try
                {
                    AdProvider p = list[i];
                    // The filter is applied again so that the count matches the first pass, which
                    // means a readiness filter is evaluated twice per provider.
                    if (filter == null || filter(p))
                    {
                        AdProviderParameters param = p.GetParameters(type);
                        int bucket = param.bucket;
                        if (bucket == preferedBucket)
                        {
                            if (pick == 0)
                            {
                                AdProvider provider = list[i];
                                if (removeFromLise)
                                {
                                    list.RemoveAt(i);
                                }

                                return provider;
                            }
                            pick--;
                        }
                    }
                }
                catch (Exception e)
                {
                    string msg = string.Format("[Ad]ERROR while filtering providers. Provider: {0}, error: {1}", list[i].providerId, e.ToString());
                    Manager<AnalyticsManager>.Instance.LogEvent(CommonEvents.AD_PROVIDER_ERROR, "provider", list[i].providerId);
                }
            }

            return null;
        }

        protected AdProvider PickProviderFromBucket(AdProvider.AdType type, Func<AdProvider, bool> filter, bool removeFromBucket = false)
        {
            return PickProvider(GetBucket(type), type, filter, removeFromBucket);
        }

        protected bool MoveOneToPool(AdProvider.AdType type)
        {
            // The drawn provider leaves the bucket at once. If initialization fails or an
            // exception is caught below, it ends up in neither list for this type.
            AdProvider provider = PickProviderFromBucket(type, null, true);
            if (provider != null)
            {
                List<AdProvider> pool = GetProvidersPool(type);
                try
                {
                    if (!provider.IsInitialized)
                    {
                        bool initalized = InitializeProvider(provider);
                        if (!initalized)
                        {
                            return false;
                        }

                    }
                    pool.Add(provider);

                    // The base CacheAds stamps here the caching time that RemoveTimeoutedProviders
                    // measures against.
                    provider.CacheAds(type);

                    return true;
                }
                catch (Exception e)
                {
                    string msg =
                        string.Format("[Ad]ERROR while moving AdProvider {0} from bucket to pool: {1}", provider.providerId, e.ToString());
                    Manager<AnalyticsManager>.Instance.LogEvent(CommonEvents.AD_PROVIDER_ERROR, "provider", provider.providerId);
                    pool.Remove(provider);
                    return false;
                }

            }

            return false;
        }

        protected List<AdProvider> GetProvidersPool(AdProvider.AdType type)
        {
            return type == AdProvider.AdType.Interstitial ? _poolInterstitial : _poolRewarded;
        }

        /// <summary>
        /// Handler for NoMoreAds. The provider is dropped rather than returned to the bucket, so it
        /// is not drawn again for this type until SetProviders rebuilds the lists. The refill only
        /// happens if the provider was actually in the pool.
        /// </summary>
        protected void RemoveFromPool(AdProvider.AdType type, AdProvider provider)
        {
            List<AdProvider> pool = GetProvidersPool(type);
            if (pool.Remove(provider))
            {
                MoveOneToPool(type);
            }
        }

        /// <summary>
        /// The provider is added back to the bucket before the refill draw, so it can be drawn
        /// straight back into the pool. This happens, for example, when it is the bucket's only
        /// provider or the only one with the lowest number.
        /// </summary>
        protected void MoveBackToBucket(AdProvider.AdType type, AdProvider provider)
        {
            List<AdProvider> pool = GetProvidersPool(type);
            if (pool.Remove(provider))
            {
                GetBucket(type).Add(provider);
                MoveOneToPool(type);
            }
        }

        protected void RemoveTimeoutedProviders()
        {
            RemoveTimeoutedProviders(AdProvider.AdType.Interstitial);
            RemoveTimeoutedProviders(AdProvider.AdType.Rewarded);
        }

        protected float GetCachingTimeout(AdProvider.AdType type)
        {
            return type == AdProvider.AdType.Interstitial ? cachingInterstitialTimeout : cachingRewardedTimeout;
        }

        protected void RemoveTimeoutedProviders(AdProvider.AdType type)
        {
            List<AdProvider> pool = GetProvidersPool(type);
            // With a 5 second timeout at Time.time 20, the cutoff is 15. An unready provider
            // cached at 14 is moved back, while one cached at 16 stays.
            float timeoutTime = Time.time - GetCachingTimeout(type);

            // Iterates backwards because MoveBackToBucket changes the list during the loop. A slow
            // provider goes back to its bucket, so a later refill can draw it again.
            for (int i = pool.Count - 1; i >= 0; i--)
            {
                AdProvider provider = pool[i];
                // A ready provider stays in the pool however old its cache is.
                if (provider.GetCachingTime(type) < timeoutTime && !provider.IsReady(type))
                {
                    MoveBackToBucket(type, provider);
                }
            }
        }

        public AdProvider ProvideAd(AdProvider.AdType type)
        {
            UpdatePool(type);
            // Only providers holding a loaded ad are considered, chosen by bucket number like the
            // refill draw. A null result means nothing was shown.
            AdProvider provider = PickProvider(GetProvidersPool(type), type, p => p.IsReady(type));
            if (provider != null)
            {
                // cacheNext is false because the provider leaves the pool next. It caches again
                // when a later draw moves it back in.
                provider.Provide(type, false);
                MoveBackToBucket(type, provider);
            }

            return provider;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("---- Buckets: (The pool is closed for this ads now) ----");
            sb.AppendLine("-- Interstitial bucket: --");
            foreach (AdProvider provider in _bucketInterstitial)
            {
                sb.AppendLine(provider.ToString());
            }

            sb.AppendLine("-- Rewarded videos bucket: --");
            foreach (AdProvider provider in _bucketRewarded)
            {
                sb.AppendLine(provider.ToString());
            }

            sb.AppendLine("---- Pool: ----");
            sb.AppendLine("-- Interstitial pool: --");
            foreach (AdProvider provider in _poolInterstitial)
            {
                sb.AppendLine(provider.ToString());
            }

            sb.AppendLine("-- Rewarded videos pool: --");
            foreach (AdProvider provider in _poolRewarded)
            {
                sb.AppendLine(provider.ToString());
            }


            return sb.ToString();
        }

        public bool IsAdReady(AdProvider.AdType type)
        {
            // Only pooled providers count. A loaded provider still in the bucket is not seen here,
            // and no refill is attempted.
            List<AdProvider> pool = GetProvidersPool(type);
            if (pool != null)
            {
                for (int i = 0; i < pool.Count; i++)
                {
                    if (pool[i].IsReady(type))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
