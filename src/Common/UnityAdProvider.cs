using UnityEngine;
using UnityEngine.Advertisements;
namespace Zalvevex.Common
{
    public class UnityAdProvider : AdProvider
    {
        public bool testMode;
        public string defaultPlacement = "video";
        public string rewardedPlacement = "rewardedVideo";
        public string androidGameId = string.Empty;
        public string iosGameId = string.Empty;
        public override void Initialize()
        {
            base.Initialize();
            string gameId = null;
#if UNITY_ANDROID
            gameId = androidGameId;
#elif UNITY_IOS
                    gameId = iosGameId;
#endif
            if (Advertisement.isSupported && !Advertisement.isInitialized && !string.IsNullOrEmpty(gameId))
            {
                Advertisement.Initialize(gameId, testMode);
            }
        }
        #region Standart
        public override void ProvideInterstitial(bool cacheNext = true)
        {
            if (Advertisement.IsReady(defaultPlacement))
            {
                Pause(true);
                Advertisement.Show(defaultPlacement, new ShowOptions()
                {
                    resultCallback = (result) =>
                    {
                        Pause(false);
                    }
                });
            }
        }
        public override bool IsInterstitialReady()
        {
            return Advertisement.IsReady(defaultPlacement);
        }
        #endregion

        #region Rewarded
        public override void ProvideRewarded(bool cacheNext = true)
        {
            if (IsRewardedReady())
            {
                Pause(true);
                Advertisement.Show(rewardedPlacement, new ShowOptions()
                {
                    resultCallback = (result) =>
                    {
                        Pause(false);
                        if (result == ShowResult.Finished)
                        {
                            Manager<AdController>.Instance.NotifyRewardedVideoDone(this);
                        }
                    }
                });
            }
        }
        public override bool IsRewardedReady()
        {
            return Advertisement.IsReady(rewardedPlacement);
        }
        #endregion
        private void Pause(bool isPaused)
        {
            PauseManager.SetPause(isPaused);
            AudioListener.pause = isPaused;
        }
        public override bool IsSupported(AdProvider.AdType type)
        {
            return true;
        }
    }
}
