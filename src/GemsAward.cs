/*
 * Gem award that credits gems when shown and can later add more. Show pays 1x, or 2x or 3x for
 * micropayment buyers depending on a remote-config flag, and then plays the one-award animation.
 * Double and Tripple add the difference on top of a base grant, and the flags they set decide the
 * amount shown in the description.
 */
namespace Zalvevex
{
    using System;
    using Zalvevex.Common;
    using UnityEngine;

    [System.Serializable]
    public class GemsAward : Award
    {
        [SerializeField]
        protected int _amount;

        bool _isDoubled;
        bool _isTrippled;

        public GemsAward(int points, string reason) : base(reason)
        {
            _amount = points;
        }

        public override void Show(Action callback = null)
        {
            if (Manager<RemoveAdsManager>.Instance.MicropaymentPurchased)
            {
                if (Manager<RemoteConfigManager>.Instance.ApplyRewardMultiplier)
                {
                    _isTrippled = true;
                    CurrencyManager.AddGems(3 * _amount);
                }
                else
                {
                    _isDoubled = true;
                    CurrencyManager.AddGems(2 * _amount);
                }
            }
            else
            {
                CurrencyManager.AddGems(_amount);
            }
            
            SplashAnimation<Award>.CreateAndStart<OneAwardAnimation>(ShrekinhioAlertManager.Instance.oneAwardAnimationPrefab, this, callback);
        }

        /// <summary>
        /// Adds one more amount, so a base grant of 10 becomes 20.
        /// </summary>
        public override void Double()
        {
            _isDoubled = true;
            CurrencyManager.AddGems(_amount);
        }

        public override void Tripple()
        {
            _isTrippled = true;
            CurrencyManager.AddGems(2 * _amount);
        }


        public int Amount { get { return _amount; } }

        public override string ToString()
        {
            return LocalizedDescription;
        }

        public override string LocalizedDescription
        {
            // The doubled flag is checked first, so it wins if both flags are set.
            get { return string.Format(base.LocalizedDescription, _isDoubled ? _amount * 2 : _isTrippled ? _amount * 3 : _amount); }
        }
    }
}
