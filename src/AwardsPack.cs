/*
 * An award that, when shown, plays a splash animation and then pushes packSize randomly drawn
 * awards into the alert queue before running the caller's callback. Each drawn award is chosen
 * from AwardsPackConfig by relative probability weight.
 */
using Zalvevex.Common;

namespace Zalvevex
{
    using UnityEngine;

    [System.Serializable]
    class AwardsPack : Award
    {
        [SerializeField]
        public const int packSize = 1;

        public AwardsPack(string reason) : base(reason) {}

        protected static Award RandomAward(string reason)
        {
            var config = AwardsPackConfig.Instance;
            if (config.Awards.Count == 0) {
                return null;
            }

            int fullSum = 0;
            for (int i = 0; i < config.Awards.Count; i++) {
                fullSum += config.Awards[i].probability;
            }

            // Weighted pick: Random.Range excludes its int maximum. With weights 1 and 3, fullSum
            // is 4 and rnd is 0..3, so rnd 0 picks the first entry and 1..3 the second.
            int rnd = Random.Range(0, fullSum);
            for (int i = 0; i < config.Awards.Count; i++) {
                rnd -= config.Awards[i].probability;
                if (rnd < 0) {
                    return config.Awards[i].GetAward(reason);
                }
            }

            // Reached only when rnd never drops below zero, for example when every probability is
            // zero, and then the last entry is used.
            return config.Awards[config.Awards.Count - 1].GetAward(reason);
        }

        public override void Double() {}
        public override void Tripple() {}

        public override void Show(System.Action callback = null)
        {
            SplashAnimation<string>.CreateAndStart<SplashAnimationString>(ShrekinhioAlertManager.Instance.awardsPackAnimationPrefab, ToString(), () => OpenPack(callback));
        }

        void OpenPack(System.Action callback)
        {
            for (int i = 0; i < packSize; i++) {
                // Each drawn award takes the pack's localized name as its reason, and RandomAward
                // can return null for an empty config or an unresolved type.
                Manager<AlertManager>.Instance.PushAlert(RandomAward(ToString()));
            }
            
            if (null != callback) {
                callback();
            }
        }
    }
}
