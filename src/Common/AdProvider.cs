/*
 * Defines the base contract the ad pool works against. Each provider keeps parameters per ad type,
 * records when it last started caching each type, reports readiness and shows ads. It raises
 * NoMoreAds when it has nothing left to give. Provide and IsReady route a type to the matching
 * abstract member, and any type other than Interstitial is treated as Rewarded.
 */
using System;
using UnityEngine;

namespace Zalvevex.Common
{
    public struct AdProviderParameters
    {
        public enum Orientation
        {
            Portrait,
            Landscape,
            Auto
        }
        /// <summary>
        /// Priority used by the pool when it picks a provider: lower numbers win, and providers
        /// with equal values are picked at random among themselves.
        /// </summary>
        public int bucket;
        /// <summary>
        /// The pool only accepts a provider into a type's bucket when this is true.
        /// </summary>
        public bool enabled;
        public Orientation orientation;
        public AdProviderParameters(int bucket, bool enabled = true, Orientation orientation = Orientation.Auto)
        {
            this.bucket = bucket;
            this.enabled = enabled;
            this.orientation = orientation;
        }

        public AdProviderParameters(int bucket, Orientation orientation = Orientation.Auto) : this(bucket, true, orientation)
        {

        }
    }

    public abstract class AdProvider : MonoBehaviour
    {
        public string providerId;

        public enum AdType { Interstitial, Rewarded };

        public abstract bool IsSupported(AdType type);

        public event Action<AdType, AdProvider> NoMoreAds;

        /// <summary>
        /// Both defaults are disabled, so SetParameters must enable a type before the pool's
        /// SetProviders runs, or the provider is never added for that type.
        /// </summary>
        AdProviderParameters parametersInterstitial = new AdProviderParameters(0, false, AdProviderParameters.Orientation.Auto);
        AdProviderParameters parametersRewarded = new AdProviderParameters(0, false, AdProviderParameters.Orientation.Auto);

        /// <summary>
        /// Set from Time.time by CacheAds and read by the pool's timeout check. It stays 0 until
        /// the first CacheAds call for that type.
        /// </summary>
        public float CachingTimeInterstitial
        {
            get;
            protected set;
        }

        public float CachingTimeRewarded
        {
            get;
            protected set;
        }

        public void SetParameters(AdType type, AdProviderParameters parameters)
        {
            if (type == AdType.Interstitial)
            {
                this.parametersInterstitial = parameters;
            }
            else
            {
                this.parametersRewarded = parameters;
            }
        }

        public AdProviderParameters GetParameters(AdType type)
        {
            return type == AdType.Interstitial ? parametersInterstitial : parametersRewarded;
        }


        public bool IsInitialized
        {
            get;
            protected set;
        }

        public virtual void Initialize()
        {
            IsInitialized = true;
        }

        public virtual bool CacheAds(AdType type)
        {
            if (type == AdType.Interstitial)
            {
                CachingTimeInterstitial = Time.time;
            }
            else
            {
                CachingTimeRewarded = Time.time;
            }
            // Always false here. Overrides call this base to record the time and then decide what
            // to return.
            return false;
        }

        public bool IsReady(AdType type)
        {
            return type == AdType.Interstitial ? IsInterstitialReady() : IsRewardedReady();
        }

        public abstract bool IsInterstitialReady();
        public abstract bool IsRewardedReady();

        public void Provide(AdType type, bool cacheNext = true)
        {
            if (type == AdType.Interstitial)
            {
                ProvideInterstitial(cacheNext);
            }
            else
            {
                ProvideRewarded(cacheNext);
            }
        }

        public abstract void ProvideInterstitial(bool cacheNext = true);
        public abstract void ProvideRewarded(bool cacheNext = true);

        public float GetCachingTime(AdType type)
        {
            if (type == AdType.Interstitial)
            {
                return CachingTimeInterstitial;
            }
            return CachingTimeRewarded;
        }

        protected void CallNoMoreAds(AdType type)
        {
            // The pool subscribes its RemoveFromPool handler when it initializes the provider.
            if (NoMoreAds != null)
            {
                NoMoreAds(type, this);
            }
        }

        public override string ToString()
        {
            // Readiness is not queried before initialization, since AdMobProvider's readiness
            // check uses the ad object that its Initialize creates.
            if (!IsInitialized)
            {
                return string.Format("Provider {0}, not initialized", providerId);
            }

            return string.Format("Provider {0}, interstitial: {1}, rewarded: {2}", providerId, IsInterstitialReady() ? "ready" : "not ready", IsRewardedReady() ? "ready" : "not ready");

        }

    }
}
